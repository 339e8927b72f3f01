/*
 * Shows a rating prompt at startup and opens the store link for the current platform when the
 * player chooses to rate.
 */
using UnityEngine;

public class RateApp : MonoBehaviour
{
    public string linkIOS;
    public string linkAndroid;
    public GameObject menuRate;

    private Controller controller;

    private void Start()
    {
        controller = Controller.instance;

        if(controller.hasRated == false)
        {
            // The prompt appears once accensioni reaches 5. SetRated is recorded as soon as the
            // prompt is shown, not when the player taps Rate.
            if(controller.accensioni >= 5)
            {
                EntraMenuRate();
                SetRated();
            }
        }
    }

    public void Rate()
    {
        string link = string.Empty;

        if (Application.platform == RuntimePlatform.Android)       
            link = linkAndroid;       
        else if (Application.platform == RuntimePlatform.IPhonePlayer)        
            link = linkIOS;
        
        Application.OpenURL(link);
        menuRate.SetActive(false);
    }

    public void SetRated()
    {
        controller.SetRated();
    }

    public void EntraMenuRate()
    {
        menuRate.SetActive(true);
    }
}

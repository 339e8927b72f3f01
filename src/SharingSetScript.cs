/*
 * Shows the username and last score from the shared Controller instance in two UI texts,
 * refreshing on each enable; Awake runs before OnEnable, so the reference is set first.
 */
using UnityEngine;
using UnityEngine.UI;
public delegate void Invokable();
public class SharingSetScript : MonoBehaviour
{
    public Text scrittaUsername;
    public Text scrittaScore;




    private Controller controller;

    public void Awake()
	{
        if(Controller.instance){
            controller = Controller.instance;
        }
	}



    private void OnEnable()
    {
        Aggiorna();
    }

    public void Aggiorna()
    {
        // If no Controller instance existed at Awake, the texts keep their current content.
        if(!controller)
            return;
        
        scrittaUsername.text = controller.username;
        scrittaScore.text = controller.lastScore.ToString();
        

        
    }


}

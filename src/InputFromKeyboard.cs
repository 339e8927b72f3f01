/*
 * Fires the configured event once per press of the chosen key, not while it is held.
 */
using UnityEngine;
using UnityEngine.Events;

public class InputFromKeyboard : MonoBehaviour
{
    public KeyCode tasto;
    public UnityEvent callback;

    void Update()
    {
        if (Input.GetKeyDown(tasto))
        {
            callback.Invoke();
        }
    }
}

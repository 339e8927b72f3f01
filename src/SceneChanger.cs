/*
 * Forwards scene-change requests to the Controller instance, which is cached in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    private Controller controller;

    private void Awake()
    {
        controller = Controller.instance;
    }

    public void CambiaScena(string scena)
    {
        controller.CambiaScena(scena);
    }
}

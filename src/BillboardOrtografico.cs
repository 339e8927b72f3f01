/*
 * Copies the assigned camera's world rotation onto this object, once in Start when onlyOnStart is
 * set, and otherwise every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardOrtografico:MonoBehaviour {
    public bool onlyOnStart = false;
    public Transform telecamera;

    Transform myTransform;
    
    void Start()
    {
        myTransform = GetComponent<Transform>();

        if(onlyOnStart)
            GuardaTelecamera();
    }
    void Update()
    {
        if(!onlyOnStart)
            GuardaTelecamera();
    }

    void GuardaTelecamera()
    {
        myTransform.rotation = telecamera.rotation;
    }

    private void Reset()
    {
        // Unity calls Reset when the component is added or reset in the editor, so it defaults to
        // the main camera.
        telecamera = Camera.main.GetComponent<Transform>();
    }
}

/*
 * Stretches this object's local Y scale by 1 / cos of the camera's X tilt. With calcolaOnStart set
 * this happens once at Start; otherwise it happens every frame. A missing camera falls back to the
 * main camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CalcolaProiezioneSprite : MonoBehaviour
{
    public Transform telecamera;
    public Transform myTrans;

    [Tooltip("Check se non cambi angolzaione inGame")]
    public bool calcolaOnStart = true;

    void Start()
    {
        if(!telecamera)
            telecamera = Camera.main.transform;

        if(calcolaOnStart)
            CalcolaScala();
    }

    void Update()
    {
        if(!calcolaOnStart)
            CalcolaScala();
    }

    public void CalcolaScala()
    {
        // Converts degrees to radians and takes the reciprocal of the cosine: a 30° tilt gives 1 /
        // 0.866 ≈ 1.155, and a 60° tilt gives 2.
        float stretchingFactor = 1 / Mathf.Cos(telecamera.eulerAngles.x * Mathf.PI / 180);
        myTrans.localScale = new Vector3(1f,1f * stretchingFactor,1f);
    }

    private void Reset()
    {
        telecamera = Camera.main.transform;
        myTrans = GetComponent<Transform>();
    }
}

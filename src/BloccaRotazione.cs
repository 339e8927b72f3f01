/*
 * Records the world rotation at Start and writes it back every frame, so the orientation stays
 * fixed.
 */
using UnityEngine;

public class BloccaRotazione : MonoBehaviour
{
    Vector3 rotazioneIniziale;
    Transform trans;
    void Start()
    {
        trans = GetComponent<Transform>();
        rotazioneIniziale = trans.eulerAngles;
    }

    private void Update()
    {
        trans.eulerAngles = rotazioneIniziale;
    }
}

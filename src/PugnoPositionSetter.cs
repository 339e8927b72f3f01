/*
 * Snaps the pugno transform onto one of three preset transforms through Inspector context-menu
 * commands, so it can be placed in the editor.
 */
using UnityEngine;

public class PugnoPositionSetter : MonoBehaviour
{
    [Header("Clicca col destro per le opzioni")]
    public Transform pugno;
    public Transform riposo;
    public Transform attacco;
    public Transform re;

    [ContextMenu("► Riposo")]
    public void Riposo()
    {
        SetPosition(riposo);
    }

    [ContextMenu("► Attacco")]
    public void Attacco()
    {
        SetPosition(attacco);
    }

    [ContextMenu("► Re")]
    public void Re()
    {
        SetPosition(re);
    }

    private void SetPosition(Transform posizione)
    {
        // Copies world position only; the rotation and scale of pugno stay unchanged.
        pugno.position = posizione.position;
    }
}

/*
 * Holds per-quest data as an asset: an id, names in two languages, a sprite, and a score threshold
 * that Valide checks against the global score held by Controller.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Mazza", order = 1)]
public class QuestScriptableObject : ScriptableObject
{
    public int id;
    public string nomeITA;
    public string nomeENG;
    public CondizioniVittoria condizioniVittoria;
    public Sprite mazza;

    public string NomeTradotto()
    {
        // With no Controller instance, or with any language other than Italian, the English name
        // is returned.
        if (Controller.instance)
        {
            switch (Controller.instance.lingua)
            {
                case SystemLanguage.Italian:
                    return nomeITA;
                default:
                    return nomeENG;
            }
        }
        else
            return nomeENG;
    }
}

[System.Serializable]
public class CondizioniVittoria
{
    public int punteggioDaSuperare;

    public bool Valide()
    {
        if (Controller.instance.punteggioGlobale >= punteggioDaSuperare)
            return true;
        else
            return false;
    }
}

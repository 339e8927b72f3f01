/*
 * Drives one quest entry in a selection list. Inizializza stores the owning GestoreQuest and the
 * quest, then fills the UI through Popola. Seleziona and Deseleziona animate the selector and
 * track selezionato, while Premi passes the quest id back to GestoreQuest, which decides the
 * selection. Blocca and Sblocca switch the card between greyed and active colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestCard : MonoBehaviour
{
    public QuestScriptableObject quest;

    public bool selezionato;

    [Header("UI")]
    public Text scrittaNome;
    public Text scrittaDescrizione;
    public GameObject scrittaTradotta;
    public Image thumbnail;
    public GameObject sigillo;
    public Transform selettore;
    public Image sfondo;
    public Image frame;

    [Header("Varie")]
    public Color coloreSfondoAttivo;
    public Color coloreSfondoDisattivo;
    public Color coloreFrameAttivo;
    public Color coloreFrameDisattivo;
    public Color coloreMazzaGreyed;

    private GestoreQuest gestoreQuest;

    public void Inizializza(GestoreQuest _gestoreQuest, QuestScriptableObject _quest)
    {
        gestoreQuest = _gestoreQuest;
        quest = _quest;
        Popola();
    }

    public void Popola()
    {
        if (!quest)
        {
            Debug.LogError("Quest non popolata");
            return;
        }

        // The name is shown only when questCompletate holds true at this quest's id, otherwise
        // "???" is shown; the id must be a valid key or index there.
        if (gestoreQuest.questCompletate[quest.id])
            scrittaNome.text = quest.NomeTradotto();
        else
            scrittaNome.text = "???";

        // The description shows the score threshold from the victory conditions; for example, a
        // threshold of 500 is shown as "500".
        scrittaDescrizione.text = quest.condizioniVittoria.punteggioDaSuperare.ToString();
        thumbnail.sprite = quest.mazza;
    }

    [ContextMenu("Blocca")]
    public void Blocca()
    {
        sfondo.color = coloreSfondoDisattivo;
        frame.color = coloreFrameDisattivo;
        thumbnail.color = coloreMazzaGreyed;
        sigillo.SetActive(false);
    }

    [ContextMenu("Sblocca")]
    public void Sblocca()
    {
        sfondo.color = coloreSfondoAttivo;
        frame.color = coloreFrameAttivo;
        thumbnail.color = Color.white;
        scrittaDescrizione.gameObject.SetActive(false);
        scrittaTradotta.SetActive(false);
        sigillo.SetActive(true);
    }

    public void Seleziona()
    {
        // Cancelling first keeps a running Deseleziona tween from fighting this one when the
        // selection changes quickly.
        LeanTween.cancel(selettore.gameObject);
        LeanTween.scaleY(selettore.gameObject, 1, 0.1f);
        selezionato = true;
    }

    public void Deseleziona()
    {
        LeanTween.cancel(selettore.gameObject);
        LeanTween.scaleY(selettore.gameObject, 0, 0.1f);
        selezionato = false;
    }

    public void Premi()
    {
        gestoreQuest.Seleziona(quest.id);
    }

    public void NonPossoEquipaggiare()
    {
        Debug.Log("Non disponibile");
    }
}

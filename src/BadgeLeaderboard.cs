/*
 * Fills one leaderboard row's texts from a username, rank and score. Evidenzia then recolors the
 * row's background and shows the selector to mark it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeLeaderboard : MonoBehaviour
{
    public Text scrittaUsername;
    public Text scrittaPosizione;
    public Text scrittaPunteggio;
    public Image sfondo;
    public Color coloreTuo;

    public GameObject selettore;

    public void Inizializza(string username, int posizione, int punteggio) {
        // The rank gets a leading "#", so posizione 3 is shown as "#3".
        scrittaPosizione.text = "#"+posizione;
        scrittaPunteggio.text = punteggio.ToString();
        scrittaUsername.text = username;
    }

    public void Evidenzia() {
        sfondo.color = coloreTuo;
        selettore.SetActive(true);
    }
}

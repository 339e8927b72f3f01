/*
 * Checks that translation keys resolve from the system language given through LANG, including
 * text, font size, the empty result for unknown keys, and TraduzioneUI writing into each kind of
 * text component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Partita;

public class TraduzioniTest
{
    [Fact]
    public void UnaChiaveDaIlTestoDellaLinguaDiSistemaEIlSuoCorpo()
    {
        // Under an Italian locale, the Leaderboard button reads "Classifica" at size 40. With
        // French set, "Gioca" returns the English "Play".
        using var p = new Partita("it_IT.UTF-8");
        p.NelMenu();
        Text etichetta = Oggetto("Leaderboard").transform.Find("Foreground").GetComponent<Text>();
        Assert.Equal(("Classifica", 40), (etichetta.text, etichetta.fontSize));

        TraduzioniManager.instance.lingua = SystemLanguage.French;
        Assert.Equal("Play", TraduzioniManager.instance.GetTraduzione("Gioca").traduzione);
    }

    [Fact]
    public void UnaChiaveSconosciutaDaUnTestoVuotoERegistraLErrore()
    {
        using var p = new Partita();
        p.NelMenu();
        // An unknown key replaces the existing text with an empty string after one frame and logs
        // an error.
        var scritta = Fabbrica.Testo("Prova", Oggetto("Canvas").transform, Vector2.zero, "vecchio", "Inesistente");
        p.sessione.Fotogramma();
        Assert.Equal("", scritta.text);
        Assert.Contains("Traduzione non disponibile", p.log);
    }

    [Fact]
    public void TraduzioneUIScriveInOgniComponenteDiTestoPresente()
    {
        // Two runs in sequence, each with its own data folder and server. resizeITA applies under
        // Italian to Text, TextMesh and TextMeshPro alike, and the title follows each locale.
        using (var p = new Partita("it_IT.UTF-8"))
        {
            p.NelMenu();
            var go = new GameObject("Prova");
            var testi = (go.AddComponent<Text>(), go.AddComponent<TextMesh>(), go.AddComponent<TextMeshPro>());
            Fabbrica.Tradotto(testi.Item1, "Hello", "Ciao").resizeITA = 30;
            p.sessione.Fotogramma();
            Assert.Equal(("Ciao", "Ciao", "Ciao"), (testi.Item1.text, testi.Item2.text, testi.Item3.text));
            Assert.Equal((30, 30, 30f), (testi.Item1.fontSize, testi.Item2.fontSize, testi.Item3.fontSize));
            Assert.Equal("Il re ha fame", Oggetto("Titolo").GetComponent<Text>().text);
        }
        using (var p = new Partita("en_GB.UTF-8"))
        {
            p.NelMenu();
            Assert.Equal("The king is hungry", Oggetto("Titolo").GetComponent<Text>().text);
        }
    }
}

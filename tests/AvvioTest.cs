/*
 * Startup tests drive the game through a Partita session. They seed saved values with Salvati,
 * start with Avvia, and wait for scenes with FinoAScena before checking PlayerPrefs, the current
 * scene and visible objects. Persistence checks reuse one session's cartella, the folder holding
 * PlayerPrefs.txt, in a second Partita to see what survived. The tests cover the name prompt on a
 * fresh install, the rate prompt at the fifth start, the exit menu and a save/load round trip.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Partita;

public class AvvioTest
{
    [Fact]
    public void UnaNuovaInstallazioneChiedeIlNomeEUnNomeSalvatoVaAlMenuContandoLAccensione()
    {
        using (var p = new Partita())
        {
            p.Avvia();
            p.FinoAScena("InserisciNome");
        }
        string cartella;
        using (var p = new Partita())
        {
            cartella = p.cartella;
            // Four earlier starts are seeded, so this run counts as the fifth.
            p.Salvati("Mario", accensioni: 4);
            p.Avvia();
            p.FinoAScena("Menu");
            // A second Avvia in the same session must not count another start, because the
            // reopened session at the end expects 5, not 6.
            p.Avvia();
            p.Aspetta(0.2f);
            Controller.instance.CambiaScena("Menu");
            p.FinoAScena("Menu");
            Assert.Equal("Mario", PlayerPrefs.GetString("username"));
        }
        // A new Partita on the same folder reads the saved file back: 4 seeded starts plus the one
        // counted start give 5.
        using (new Partita(cartella: cartella))
            Assert.Equal(5, PlayerPrefs.GetInt("accensioni"));
    }

    [Fact]
    public void UnaLetteraNonBastaEUnNomeVieneSalvatoEDerisoPrimaDelMenu()
    {
        using var p = new Partita();
        p.Avvia();
        p.FinoAScena("InserisciNome");
        // A single letter leaves Conferma disabled, so even after pressing it and waiting 2.5
        // seconds the scene stays InserisciNome and no username is stored.
        p.Esegui("type A", "press Conferma", "wait 2.5");
        Assert.False(Oggetto("Conferma").GetComponent<Bottone>().attivo);
        Assert.Equal("InserisciNome", Motore.ScenaCorrente);
        Assert.False(PlayerPrefs.HasKey("username"));

        // With a valid name, 0.6 seconds is enough for "Mario?" to appear, and the name must
        // already be in PlayerPrefs.txt on disk before Menu is reached.
        p.Esegui("type Mario", "press Conferma", "wait 0.6");
        Assert.Equal("Mario?", Oggetto("ScrittaInsulto").GetComponent<Text>().text);
        Assert.Contains("Mario", File.ReadAllText(Path.Combine(p.cartella, "PlayerPrefs.txt")));
        p.FinoAScena("Menu");
    }

    [Fact]
    public void ArrivandoAlMenuIlGiocatoreRiceveUnIdDalServerESalvato()
    {
        using var p = new Partita();
        p.NelMenu();
        // The id comes back from the server later, so the test waits for a positive value before
        // checking that the same value was stored under "id".
        p.Fino(() => Controller.instance.id > 0);
        Assert.Equal(Controller.instance.id, PlayerPrefs.GetInt("id"));
    }

    [Fact]
    public void EscapeApreIlMenuDiUscitaAnnullaLoChiudeEsciSalvaEChiude()
    {
        using var p = new Partita();
        p.NelMenu();
        p.Esegui("press Quest");
        p.FinoAScena("QuestList");
        // Escape from QuestList returns to Menu, and a second Escape in Menu opens MenuEsci.
        p.Esegui("key Escape");
        p.FinoAScena("Menu");

        GameObject menuEsci = Oggetto("MenuEsci");
        p.Esegui("key Escape");
        Assert.True(menuEsci.activeSelf);
        p.Esegui("press Annulla");
        Assert.False(menuEsci.activeSelf);
        // The prefs file is deleted first, so finding the name in it afterwards shows that
        // pressing Esci wrote it.
        File.Delete(Path.Combine(p.cartella, "PlayerPrefs.txt"));
        p.Esegui("key Escape", "press Esci");
        Assert.True(Motore.UscitaRichiesta);
        Assert.Contains("Mario", File.ReadAllText(Path.Combine(p.cartella, "PlayerPrefs.txt")));
    }

    [Fact]
    public void AllaQuintaAccensioneChiedeUnVotoUnaVoltaSolaEVotaApreLoStore()
    {
        string cartella;
        using (var p = new Partita())
        {
            cartella = p.cartella;
            // Four earlier starts and no vote yet make this the fifth start, which must show
            // MenuRate.
            p.Salvati("Mario", accensioni: 4, votato: false);
            p.Avvia();
            p.FinoAScena("Menu");
            Assert.True(Oggetto("MenuRate").activeSelf);
            p.Esegui("press Vota");
            // OpenURL only logs the address in this setup, so the store link is checked in the
            // captured log.
            Assert.Contains("OpenURL: https://store.example/android/re-affamato", p.log);
            Assert.False(Oggetto("MenuRate").activeSelf);
        }
        // A sixth start on the same folder must not ask again, which shows the vote was saved.
        using (var p = new Partita(cartella: cartella))
        {
            p.Avvia();
            p.FinoAScena("Menu");
            Assert.Equal(6, Controller.instance.accensioni);
            Assert.False(Oggetto("MenuRate").activeSelf);
        }
    }

    [Fact]
    public void IDatiSalvatiTornanoAllAccensioneSuccessiva()
    {
        string cartella;
        using (var p = new Partita())
        {
            cartella = p.cartella;
            p.NelMenu();
            Controller c = Controller.instance;
            c.bestScore = 12;
            c.punteggioGlobale = 60;
            c.mazzaEquipaggiata = 1;
            c.questCompletate = new[] { true, true, false, false };
            // Values set on the live controller are saved. The second session then builds a bare
            // Controller and calls Carica without starting the game, so only the loaded file
            // supplies them.
            c.Salva();
        }
        using (new Partita(cartella: cartella))
        {
            var c = new GameObject("Controller").AddComponent<Controller>();
            c.Carica();
            Assert.Equal(("Mario", 12, 60, 1), (c.username, c.bestScore, c.punteggioGlobale, c.mazzaEquipaggiata));
            Assert.Equal(new[] { true, true, false, false }, c.questCompletate);
        }
    }
}

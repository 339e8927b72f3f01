/*
 * Walks the leaderboard, quest list and share screens through button presses and scene changes,
 * then checks the texts, highlight state and saved values the screens leave behind.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Partita;

public class SchermateTest
{
    /// <summary>
    /// Reads the Text on a row's child found by that name.
    /// </summary>
    static string Testo(GameObject riga, string nome) => riga.transform.Find(nome).GetComponent<Text>().text;

    [Fact]
    public void LaClassificaElencaLeRigheInOrdineEvidenziaLaPropriaEMostraIlRango()
    {
        using var p = new Partita();
        p.NelMenu();
        // Leaderboard answers arrive in real time, so each step waits with Fino. First the saved
        // player gets an id, then a second player is registered, then scores of 30 and 10 are
        // submitted one after the other.
        p.Fino(() => Controller.instance.id > 0);
        EasyLeaderboard classifica = EasyLeaderboard.instance;
        int idLuigi = 0;
        classifica.RegistraGiocatore("Luigi", id => idLuigi = id);
        p.Fino(() => idLuigi > 0);
        bool fatto = false;
        classifica.SubmitScore(idLuigi, 30, () => fatto = true);
        p.Fino(() => fatto);
        fatto = false;
        classifica.SubmitScore(Controller.instance.id, 10, () => fatto = true);
        p.Fino(() => fatto);

        p.Esegui("press Leaderboard");
        p.FinoAScena("Leaderboard");
        // Rows are the BadgeLeaderboard clones. The wait lasts until they exist and the rank reads
        // #2. Rows must be ordered by descending score, and only the player's own row shows
        // Selettore and the coloreTuo background.
        var righe = Sessione.Attivi().Where(go => go.name == "BadgeLeaderboard(Clone)");
        p.Fino(() => righe.Any() && Oggetto("Rank").GetComponent<Text>().text == "Rank: #2");
        Assert.Equal(new[] { "#1 Luigi 30", "#2 Mario 10" }, righe.Select(r => Testo(r, "Posizione") + " " + Testo(r, "Username") + " " + Testo(r, "Punteggio")));
        GameObject[] badge = righe.ToArray();
        Assert.Equal((false, true), (badge[0].transform.Find("Selettore").gameObject.activeSelf, badge[1].transform.Find("Selettore").gameObject.activeSelf));
        Assert.Equal(badge[1].GetComponent<BadgeLeaderboard>().coloreTuo, badge[1].transform.Find("Sfondo").GetComponent<Image>().color);
    }

    [Fact]
    public void LeMazzeBloccateSonoAnonimeERifiutateQuellaSbloccataSiEquipaggiaEArrivaInGioco()
    {
        using var p = new Partita();
        PlayerPrefsX.SetBoolArray("questCompletate", new[] { true });
        p.NelMenu(60);
        p.Esegui("press Quest");
        p.FinoAScena("QuestList");
        var carte = Sessione.Attivi().Select(go => go.GetComponent<QuestCard>()).Where(c => c).ToList();
        // With a global score of 60, the first two cards show names and the others show "???".
        Assert.Equal(new[] { "Ladle", "Baguette", "???", "???" }, carte.Select(c => c.scrittaNome.text));

        // Pressing a locked card logs "Non disponibile" and keeps mazza 0. Pressing card number 2
        // equips mazza 1, saves it in PlayerPrefs and moves the selector, whose y scale becomes 0
        // on the first card and 1 on the second.
        p.Esegui("press QuestCard(Clone) 3", "wait 0.3");
        Assert.Contains("Non disponibile", p.log);
        Assert.Equal(0, Controller.instance.mazzaEquipaggiata);
        p.Esegui("press QuestCard(Clone) 2", "wait 0.3");
        Assert.Equal((1, 1), (Controller.instance.mazzaEquipaggiata, PlayerPrefs.GetInt("mazzaEquipaggiata")));
        Assert.Equal((0f, 1f), (carte[0].selettore.localScale.y, carte[1].selettore.localScale.y));

        // Escape returns to the menu, and the game then shows the equipped Mazza1 sprite.
        p.Esegui("key Escape");
        p.FinoAScena("Menu");
        p.Esegui("press Gioca");
        p.FinoAScena("Gioco");
        Assert.Equal("Mazza1", Trova<ControllerLivello>().mazzaSprite.sprite.name);
    }

    [Fact]
    public void CondividereScriveUnPngEPassaTitoloTestoELinkColPannelloDelGiocatore()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        // The old image is deleted first so that the byte check reads a freshly written file.
        string file = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.Delete(file);
        cl.punteggio = 7;
        // Esplodi with a score of 7 leads to the game-over menu. Condividi then writes the image,
        // whose leading bytes are checked, logs the share line with subject and text, fills the
        // player panel, and hides sharingSet again.
        cl.Esplodi();
        p.Fino(() => cl.menuGameOver.activeSelf);
        p.Esegui("press Condividi", "wait 0.1");
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(file).Take(4));
        Assert.Contains("NativeShare: file=" + file + " | subject=Ho sfamato il re! | text=Riesci a fare di meglio? https://store.example/android/re-affamato", p.log);
        Assert.Equal(("Mario", "7"), (Oggetto("Username").GetComponent<Text>().text, Oggetto("Punteggio").GetComponent<Text>().text));
        Assert.False(ShareManager.instance.sharingSet.activeSelf);
    }
}

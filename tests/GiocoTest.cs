/*
 * Gameplay tests start a level with InGioco and act on it with Colpisci, p.Aspetta and p.Fino.
 * They check ControllerLivello fields, visible objects and played sounds. The helpers Piatti,
 * Cibo, PostoLibero, Oggetto and Trova are used unqualified through the static import of Partita.
 * The tests cover scoring and misses, schema turnover, the game-over screen with record, position
 * and next prize, the one-time extra life, interstitial timing, schema generation rules, combo
 * points, hearts and punch reach.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Partita;

public class GiocoTest
{
    [Fact]
    public void UnPugnoSulCiboSegnaUnoAVuotoCostaUnCuoreEFiniteLePietanzeNeArrivaUnAltroSchema()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        // Hitting food puts statoRe in BoccaAperta with the boccaMangia sprite, and the point
        // shows on scrittaPunti after 1.5 seconds.
        Pietanza cibo = Piatti(cl).First(Cibo);
        p.Colpisci(cl, cibo.posizione);
        Assert.Equal(ControllerLivello.StatoRe.BoccaAperta, cl.statoRe);
        Assert.Equal(cl.boccaMangia, cl.spriteBocca.sprite);
        p.Aspetta(1.5f);
        Assert.Equal("1", cl.scrittaPunti.text);

        // A punch on an empty place breaks the combo, playing suonoComboInterrotta. Two seconds
        // later one of three lives is gone: Cuore2 is hidden and the large speech bubble shows
        // text.
        p.Colpisci(cl, PostoLibero(cl));
        Assert.Contains(AudioManager.instance.gameObject.GetComponents<AudioSource>(), a => a.clip == cl.suonoComboInterrotta);
        p.Aspetta(2);
        Assert.Equal(2, cl.viteRimaste);
        Assert.False(Oggetto("Cuore2").activeSelf);
        Assert.NotEqual("", cl.scrittaFumettoGrande.text);
        Assert.True(cl.fumettoGrandeObj.activeSelf);

        int schema = cl.schema;
        // Food is hit until none is left or the schema number moves on. After 3 seconds the next
        // schema must have at least five dishes, and only blocks may have a disabled collider.
        while (Piatti(cl).FirstOrDefault(Cibo) is Pietanza altro && cl.schema == schema)
            p.Colpisci(cl, altro.posizione);
        p.Aspetta(3);
        Assert.Equal(schema + 1, cl.schema);
        Assert.True(Piatti(cl).Count >= 5);
        Assert.DoesNotContain(Piatti(cl), x => !x.myCollider.enabled && !x.blocco);
    }
}

public class FinePartitaTest
{
    /// <summary>
    /// Each miss costs a life, so punching one empty place repeatedly ends when viteRimaste reaches
    /// 0.
    /// </summary>
    static void Perdi(Partita p, ControllerLivello cl)
    {
        int libero = PostoLibero(cl);
        while (cl.viteRimaste > 0) p.Colpisci(cl, libero);
    }

    [Fact]
    public void LaFineMostraPuntiRecordPosizioneMazzaSbloccataEProssimoPremioPoiRicominciaEHome()
    {
        using var p = new Partita();
        // The 49 global points plus the single point scored below are expected to complete a
        // quest, showing stendardoQuestCompleta and a next prize of 100.
        ControllerLivello cl = p.InGioco(punteggioGlobale: 49);
        p.Fino(() => Controller.instance.id > 0);
        p.Colpisci(cl, Piatti(cl).First(Cibo).posizione);
        Perdi(p, cl);
        p.Fino(() => cl.menuGameOver.activeSelf);
        // One point against a previous record of 0 is a new record, so bestScore becomes 1 and
        // fasciaNewRecord shows.
        Assert.Equal(("1", "0"), (cl.scrittaPuntiPerso.text, cl.scrittaPuntiRecord.text));
        Assert.True(cl.fasciaNewRecord.activeSelf);
        Assert.Equal(1, Controller.instance.bestScore);
        // The position arrives from the server later, so the test waits until the text reads "#1".
        p.Fino(() => cl.scrittaPosizione.text == "#1");
        Assert.True(cl.stendardoQuestCompleta.gameObject.activeSelf);
        Assert.Equal("100", cl.scrittaProssimoPremio.text);

        p.Esegui("press Ricomincia");
        // Ricomincia reloads the level, so the test waits for a different ControllerLivello
        // instance and expects three lives and zero points in the Gioco scene.
        p.Fino(() => Trova<ControllerLivello>() != cl);
        cl = Trova<ControllerLivello>();
        Assert.Equal(("Gioco", 3, 0), (Motore.ScenaCorrente, cl.viteRimaste, cl.punteggio));
        // Esplodi ends the game at once, which is enough to reach the game-over menu.
        cl.Esplodi();
        p.Fino(() => cl.menuGameOver.activeSelf);
        p.Esegui("press Home");
        p.FinoAScena("Menu");
    }

    [Fact]
    public void SopraIQuarantaPuntiSiRidaUnaVitaUnaVoltaSolaENoPortaAllaFine()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        // percentualeRewardedAd at 1 and a score above 40 make the extra-life offer appear instead
        // of game over.
        cl.percentualeRewardedAd = 1;
        cl.punteggio = 41;
        Perdi(p, cl);
        p.Fino(() => cl.menuRewardedAd.activeSelf);
        Assert.False(cl.menuGameOver.activeSelf);
        // Accepting and waiting 1.1 seconds gives one life back, closes the offer and allows
        // punching again. The next loss goes straight to game over, because the offer comes only
        // once per game.
        p.Esegui("press Si", "wait 1.1");
        Assert.Equal((1, false, true), (cl.viteRimaste, cl.menuRewardedAd.activeSelf, cl.canPunch));
        Assert.True(Oggetto("Cuore0").activeSelf);
        Perdi(p, cl);
        p.Fino(() => cl.menuGameOver.activeSelf);
        Assert.False(cl.menuRewardedAd.activeSelf);

        p.Esegui("press Ricomincia");
        p.Fino(() => Trova<ControllerLivello>() != cl);
        cl = Trova<ControllerLivello>();
        // A new game offers it again, and declining ends the game with no lives.
        cl.percentualeRewardedAd = 1;
        cl.punteggio = 41;
        cl.Esplodi();
        p.Fino(() => cl.menuRewardedAd.activeSelf);
        p.Esegui("press No");
        Assert.True(cl.menuGameOver.activeSelf);
        Assert.Equal(0, cl.viteRimaste);
    }

    [Fact]
    public void LInterstizialeEsceSoloDopoTreAccensioniEAbbastanzaPartite()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        Controller c = Controller.instance;
        (c.accensioni, c.partiteDallAccensione) = (3, 4);
        cl.Esplodi();
        p.Fino(() => cl.menuGameOver.activeSelf);
        Assert.Equal(0, AdManager.instance.adMostrati);

        p.Esegui("press Ricomincia");
        p.Fino(() => Trova<ControllerLivello>() != cl);
        cl = Trova<ControllerLivello>();
        (c.accensioni, c.partiteDallAccensione) = (4, 4);
        cl.Esplodi();
        p.Fino(() => cl.menuGameOver.activeSelf);
        Assert.Equal((1, 0), (AdManager.instance.adMostrati, c.partiteDallAccensione));
    }
}

public class RegoleGiocoTest
{
    /// <summary>
    /// Builds a fresh schema on demand: the table is cleared, one frame is run, and then the
    /// private GeneraSchema is invoked through reflection.
    /// </summary>
    static void NuovoSchema(Partita p, ControllerLivello cl)
    {
        cl.PulisciTavolo();
        p.sessione.Fotogramma();
        typeof(ControllerLivello).GetMethod("GeneraSchema", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(cl, null);
    }

    [Fact]
    public void LoSchemaHaAlPiuUnaBombaLasciaUnCiboSegueLaDifficoltaEIlCuoreApreSoloIlPrimoPosto()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        // Bomb and block chances come from Fabbrica.Rampa(1, 1), with up to 8 blocks. Even so,
        // each of ten schemas must fill numPietanze places with exactly one bomb and exactly one
        // dish that is neither bomb nor block.
        cl.bombaPercentuale = Fabbrica.Rampa(1, 1);
        cl.bloccoPercentuale = Fabbrica.Rampa(1, 1);
        cl.blocchiMassimi = 8;
        cl.punteggio = 65;
        for (int i = 0; i < 10; i++)
        {
            NuovoSchema(p, cl);
            var piatti = Piatti(cl);
            Assert.Equal(cl.numPietanze, piatti.Count);
            Assert.Single(piatti, x => x.bomba);
            Assert.Single(piatti, x => !x.bomba && !x.blocco);
        }
        // At 65 points, difficolta is exactly 0.5 and velocita is 0.21 to four decimal places.
        Assert.Equal(0.5f, cl.difficolta);
        Assert.Equal(0.21f, cl.velocita, 4);

        // With two lives and cuorePercentuale 1, all 8 dishes are hearts and none is a bomb, and
        // every place except 0 is blocked.
        cl.viteRimaste = 2;
        cl.cuorePercentuale = 1;
        NuovoSchema(p, cl);
        var cuori = Piatti(cl);
        Assert.Equal(8, cuori.Count);
        Assert.All(cuori, x => Assert.True(x.cuore && !x.bomba && x.blocco == (x.posizione != 0)));
    }

    [Fact]
    public void UnaComboVale_n_PerUnoEMezzoTroncato()
    {
        using var p = new Partita();
        // Seed 3 gives at least three food dishes. Three hits in one combo are expected to total 1
        // + (int)(3 × 1.5) = 1 + 4 = 5.
        ControllerLivello cl = p.InGioco(seme: 3);
        var cibi = Piatti(cl).Where(Cibo).Take(3).ToList();
        Assert.Equal(3, cibi.Count);
        foreach (Pietanza cibo in cibi) p.Colpisci(cl, cibo.posizione);
        p.Aspetta(3);
        Assert.Equal(1 + (int)(3 * 1.5f), cl.punteggio);
    }

    [Fact]
    public void ICuoriSiPerdonoESiRiprendonoPerIndiceEUnaBombaLiToglieTutti()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        // Losing a life hides Cuore2 within a second, and RecuperaVita shows it again at once,
        // tinted white.
        cl.PerdiVita();
        p.Aspetta(1);
        Assert.False(Oggetto("Cuore2").activeSelf);
        cl.RecuperaVita();
        Assert.True(Oggetto("Cuore2").activeSelf);
        Assert.Equal(Color.white, Oggetto("Cuore2").GetComponent<SpriteRenderer>().color);
        cl.PerdiVita();
        cl.PerdiVita();
        p.Aspetta(1);
        // After two more losses only Cuore0 remains.
        Assert.Equal((false, false, true), (Oggetto("Cuore2").activeSelf, Oggetto("Cuore1").activeSelf, Oggetto("Cuore0").activeSelf));

        // Even with a heart just recovered, Esplodi leaves zero lives, sets perso and hides every
        // heart in cuoriTrans.
        cl.RecuperaVita();
        cl.Esplodi();
        p.Aspetta(1);
        Assert.Equal((0, true), (cl.viteRimaste, cl.perso));
        Assert.DoesNotContain(cl.cuoriTrans, c => c.gameObject.activeSelf);
        p.Fino(() => cl.menuGameOver.activeSelf);
    }

    [Fact]
    public void UnPugnoColpisceSoloCioCheLaSferaHaTrovatoOra()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        var piatti = Piatti(cl);
        // k is the first place from 0 to 6 with food both at k and at k+1.
        int k = Enumerable.Range(0, 7).First(i => piatti.Any(x => x.posizione == i && Cibo(x)) && piatti.Any(x => x.posizione == i + 1 && Cibo(x)));
        Pietanza vicino = piatti.First(x => x.posizione == k + 1), lontano = piatti.First(x => x.posizione == k);

        // A punch at k+1 with 20 as the third argument disables only the dish at k+1, and the dish
        // at k stays hittable until a second punch.
        p.Colpisci(cl, k + 1, 20);
        Assert.False(vicino.myCollider.enabled);
        Assert.True(lontano.myCollider.enabled);
        p.Colpisci(cl, k + 1, 20);
        Assert.False(lontano.myCollider.enabled);
    }
}

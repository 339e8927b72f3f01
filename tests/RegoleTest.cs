/*
 * Exercises rules of the singletons that exist once the first scene has run: AudioManager channel
 * choice and pitch spread, AdManager limits and rewards, Frasario cycling and language, and quest
 * unlocking at an equal score.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RegoleTest
{
    /// <summary>
    /// Loads the first scene with no saved prefs and runs 0.2 s so that the singleton instances are
    /// in place.
    /// </summary>
    static Partita Avviata()
    {
        var p = new Partita();
        p.Avvia();
        p.Aspetta(0.2f);
        return p;
    }

    [Fact]
    public void LAudioPrendeUnCanaleLiberoNonInterrompeSeDeveAspettareEVariaIlTono()
    {
        using Partita p = Avviata();
        AudioManager audio = AudioManager.instance;
        AudioSource[] canali = audio.gameObject.GetComponents<AudioSource>();
        AudioClip a = Fabbrica.Suono("ProvaA", 5), b = Fabbrica.Suono("ProvaB", 5), c = Fabbrica.Suono("ProvaC", 5);
        // Two plays fill channels 0 and 1. A play on busy channel 1 with waitForComplete leaves b
        // there, while one on channel 0 without it replaces a with c.
        audio.Play(a);
        audio.Play(b);
        Assert.Equal((a, b), (canali[0].clip, canali[1].clip));
        audio.Play(c, channel: 1, waitForComplete: true);
        Assert.Equal(b, canali[1].clip);
        audio.Play(c, channel: 0);
        Assert.Equal(c, canali[0].clip);

        // A pitch variation of 0.2 keeps every pitch within 0.8–1.2. More than 10 distinct values
        // in 30 plays shows that the pitch is drawn at random rather than fixed.
        var toni = new HashSet<float>();
        for (int i = 0; i < 30; i++)
        {
            audio.Play(a, 1f, 0.2f);
            toni.Add(canali[0].pitch);
        }
        Assert.All(toni, t => Assert.InRange(t, 0.8f, 1.2f));
        Assert.True(toni.Count > 10);
    }

    [Fact]
    public void GliAnnunciSiFermanoAlLimiteEUnPremioContaSoloSeIlVideoFinisce()
    {
        using Partita p = Avviata();
        Assert.Equal(new[] { "Advertisement.Initialize: YOUR_GAME_ID_1" }, p.log.Where(riga => riga.StartsWith("Advertisement.Initialize")));
        AdManager ad = AdManager.instance;
        // Seven requests show only 5 ads, and CheckAd reports false once the limit is reached.
        for (int i = 0; i < 7; i++) ad.ShowAd();
        Assert.Equal((5, false), (ad.adMostrati, ad.CheckAd()));

        int premi = 0;
        // Skipped rewarded videos give no reward and leave CheckRewardedAd true. Finished ones pay
        // 5 of 7 rewards before it turns false.
        Advertisement.risultatoVisione = ShowResult.Skipped;
        for (int i = 0; i < 7; i++) ad.ShowRewardedAd(() => premi++);
        Assert.Equal((0, true), (premi, ad.CheckRewardedAd()));
        Advertisement.risultatoVisione = ShowResult.Finished;
        for (int i = 0; i < 7; i++) ad.ShowRewardedAd(() => premi++);
        Assert.Equal((5, false), (premi, ad.CheckRewardedAd()));
    }

    [Fact]
    public void IlFrasarioScorreLeFrasiERicominciaNellaLinguaDelLivello()
    {
        using Partita p = Avviata();
        Frasario frasario = Controller.instance.frasario;
        frasario.indiceFrasiPrimoColpo = 0;
        // The level is disabled so it runs no frame logic; only its lingua is read. From index 0,
        // the English level gets entry 1, and a call without a level returns entry 0 in Italian.
        // For Perso, index 1 yields entry 0.
        var livello = new GameObject("Livello").AddComponent<ControllerLivello>();
        livello.enabled = false;
        livello.lingua = SystemLanguage.English;
        Assert.Equal(frasario.frasiPrimoColpo[1].fraseENG, frasario.GetFrase(Frasario.Colpo.PrimoColpo, livello));
        Assert.Equal(frasario.frasiPrimoColpo[0].fraseITA, frasario.GetFrase(Frasario.Colpo.PrimoColpo));
        frasario.indiceFrasiPerso = 1;
        Assert.Equal(frasario.frasiPerso[0].fraseENG, frasario.GetFrase(Frasario.Colpo.Perso, livello));
    }

    [Fact]
    public void UnaMazzaSiSbloccaAncheAPunteggioUguale()
    {
        using Partita p = Avviata();
        Controller c = Controller.instance;
        // At 150 global points the first three quests are unlocked, so a score equal to a
        // threshold is enough.
        c.punteggioGlobale = 150;
        c.SbloccaQuests();
        Assert.Equal(new[] { true, true, true, false }, c.questCompletate);
    }
}

/*
 * Leaderboard tests talk to a server reached by rewriting request URLs through WWW_REDIRECT.
 * Aspetta turns each callback-style client method into a blocking call by stepping the session
 * until the callback has fired. One test goes through registering, submitting scores, positions,
 * renaming, URL redirection, connection checks and rejected submissions. The other parses a
 * downloaded row string.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ClassificaTest
{
    /// <summary>
    /// The callback handed to chiamata stores the value and raises a flag, and p.Fino keeps the
    /// session running until the flag is set, so callbacks that arrive on later frames are still
    /// collected.
    /// </summary>
    static T Aspetta<T>(Partita p, Action<Action<T>> chiamata)
    {
        bool arrivato = false;
        T risultato = default;
        chiamata(r => { risultato = r; arrivato = true; });
        p.Fino(() => arrivato);
        return risultato;
    }

    [Fact]
    public void IlClientRegistraPuntaClassificaRinominaEVerificaLaConnessione()
    {
        using var p = new Partita();
        p.Avvia();
        p.sessione.Fotogramma();
        EasyLeaderboard c = EasyLeaderboard.instance;
        // Before anyone registers, the raw text delivered to the last callback is empty.
        Assert.Equal("", Aspetta<string>(p, fatto => c.GetScores(100, null, fatto)));
        int anna = Aspetta<int>(p, fatto => c.RegistraGiocatore("Anna", fatto));
        int bruno = Aspetta<int>(p, fatto => c.RegistraGiocatore("Bruno", fatto));
        Assert.True(anna > 0 && bruno > 0 && anna != bruno);
        Aspetta<bool>(p, fatto => c.SubmitScore(anna, 20, () => fatto(true)));
        Aspetta<bool>(p, fatto => c.SubmitScore(bruno, 35, () => fatto(true)));
        // Bruno's 35 beats Anna's 20, so Anna is second and Bruno first.
        Assert.Equal((2, 1), (Aspetta<int>(p, fatto => c.GetPosition(anna, fatto)), Aspetta<int>(p, fatto => c.GetPosition(bruno, fatto))));

        Aspetta<bool>(p, fatto => c.ChangeUsername(anna, "Annina", () => fatto(true)));
        ClasseRigaLeaderboard[] righe = Aspetta<ClasseRigaLeaderboard[]>(p, fatto => c.GetScores(100, fatto));
        Assert.Equal(new[] { (bruno, "Bruno", 35), (anna, "Annina", 20) }, righe.Select(r => (r.id, r.username, r.score)));

        string server = Environment.GetEnvironmentVariable("WWW_REDIRECT").Split('=')[1];
        // Every leaderboard request now goes to ConnectionTest.txt, with the old path tail pushed
        // after '?' as a query, so both calls get that file's text, expected to be "ok".
        Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://games.example/Games/EasyLeaderboard/=" + server + "/ConnectionTest.txt?");
        Assert.Equal(("ok", "ok"), (Aspetta<string>(p, fatto => c.GetPosition(anna, null, fatto)), Aspetta<string>(p, fatto => c.RegistraGiocatore("Carla", null, fatto))));
        // The host-only rule restores the real endpoints, and Anna is still second.
        Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://games.example=" + server);
        Assert.Equal(2, Aspetta<int>(p, fatto => c.GetPosition(anna, fatto)));

        Assert.True(Aspetta<bool>(p, c.CheckConnection));
        // With requests sent to the port ServerLeaderboard.PortaLibera returns, CheckConnection
        // must report false.
        Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://games.example=http://127.0.0.1:" + ServerLeaderboard.PortaLibera());
        Assert.False(Aspetta<bool>(p, c.CheckConnection));

        string errore = null;
        // Both errors are checked right after the call, with no waiting, so these rejections reach
        // the error callback synchronously: a score one above maxAllowedScore, and id 0.
        c.SubmitScore(anna, c.maxAllowedScore + 1, null, e => errore = e);
        Assert.Equal("PunteggioCraccato", errore);
        c.SubmitScore(0, 5, null, e => errore = e);
        Assert.Equal("IDnull", errore);
    }

    [Fact]
    public void LeRigheScaricateSiLegginoConUnPunteggioNonNumericoAZero()
    {
        // Rows are split on '*' and fields are marked by '_'. Bruno's "abc" is not a number and
        // reads as 0.
        ClasseRigaLeaderboard[] righe = ParserLeaderboard.GiocatoriScaricati("_4_Anna_120*_9_Bruno_abc");
        Assert.Equal(new[] { (4, "Anna", 120), (9, "Bruno", 0) }, righe.Select(r => (r.id, r.username, r.score)));
    }
}

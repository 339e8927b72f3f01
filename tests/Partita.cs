// Test helper: one run of the game through the Player's scene builders and commands, frames
// unpaced, with a fresh persistent-data folder and its own leaderboard stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Partita : IDisposable
{
    public readonly Sessione sessione = new Sessione(false);
    public readonly List<string> log = new List<string>();
    public readonly string cartella;
    readonly List<string> eccezioni = new List<string>();
    readonly ServerLeaderboard server;

    public Partita(string lingua = "en_US.UTF-8", string cartella = null)
    {
        this.cartella = cartella ?? Directory.CreateTempSubdirectory("partita").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", this.cartella);
        Environment.SetEnvironmentVariable("LANG", lingua);
        server = new ServerLeaderboard(ServerLeaderboard.PortaLibera()).Avvia();
        Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://games.example=http://127.0.0.1:" + server.Porta);
        Motore.Reimposta();
        Scene.Registra();
        Application.logMessageReceived += Registra;
    }

    void Registra(string testo, string pila, LogType tipo)
    {
        log.Add(testo);
        if (tipo == LogType.Exception) eccezioni.Add(testo);
    }

    /// <summary>What an earlier run would have saved.</summary>
    public void Salvati(string nome, int accensioni = 1, int punteggioGlobale = 0, bool votato = true)
    {
        PlayerPrefs.SetString("username", nome);
        PlayerPrefs.SetInt("accensioni", accensioni);
        PlayerPrefs.SetInt("punteggioGlobale", punteggioGlobale);
        PlayerPrefsX.SetBool("hasRated", votato);
    }

    public void Avvia() => SceneManager.LoadScene(Scene.Prima);

    public void Esegui(params string[] comandi)
    {
        foreach (string c in comandi) sessione.Esegui(c);
    }

    public void Aspetta(float secondi) => sessione.Aspetta(secondi);

    /// <summary>Frames until the condition holds, letting real time pass for the server's answers.</summary>
    public void Fino(Func<bool> condizione, float secondiDiGioco = 30)
    {
        float fine = Time.time + secondiDiGioco;
        var orologio = Stopwatch.StartNew();
        while (!condizione())
        {
            Assert.True(Time.time < fine && orologio.Elapsed.TotalSeconds < 20, "condizione mai vera");
            sessione.Fotogramma();
            Thread.Sleep(1);
        }
    }

    /// <summary>Until that scene is loaded and the curtain has lifted (a scene change asked meanwhile is dropped).</summary>
    public void FinoAScena(string nome)
    {
        Fino(() => Motore.ScenaCorrente == nome);
        Aspetta(0.35f);
    }

    public static GameObject Oggetto(string nome) => Motore.Oggetti.First(go => go.name == nome);

    public static T Trova<T>() => Motore.Oggetti.Select(go => go.GetComponent<T>()).First(c => c != null);

    /// <summary>A saved player, started straight into the menu.</summary>
    public void NelMenu(int punteggioGlobale = 0)
    {
        Salvati("Mario", punteggioGlobale: punteggioGlobale);
        Avvia();
        FinoAScena("Menu");
    }

    /// <summary>A saved player, the menu, then the table.</summary>
    public ControllerLivello InGioco(int seme = 1, int punteggioGlobale = 0)
    {
        NelMenu(punteggioGlobale);
        UnityEngine.Random.InitState(seme);
        Esegui("press Gioca");
        FinoAScena("Gioco");
        return Trova<ControllerLivello>();
    }

    public static List<Pietanza> Piatti(ControllerLivello cl)
    {
        var piatti = new List<Pietanza>();
        foreach (Transform t in cl.containerPietanze.transform)
            if (t) piatti.Add(t.GetComponent<Pietanza>());
        return piatti;
    }

    /// <summary>A plate that a punch would eat: no bomb, block, heart or bell, not eaten yet.</summary>
    public static bool Cibo(Pietanza p) => !p.bomba && !p.blocco && !p.cuore && !p.hasCampana && p.myCollider.enabled;

    public static int PostoLibero(ControllerLivello cl) => Enumerable.Range(0, 8).First(i => Piatti(cl).All(p => p.posizione != i));

    /// <summary>The table stopped with that place in front of the fist (turned that many degrees more), then a click.</summary>
    public void Colpisci(ControllerLivello cl, int posto, float scarto = 0)
    {
        cl.PausaRotazione();
        cl.pernoRotazione.localEulerAngles = new Vector3(0, -45 * posto + scarto, 0);
        Esegui("click");
        Fino(() => !cl.isPunching);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Registra;
        server.Ferma();
        Assert.Empty(eccezioni);
    }
}

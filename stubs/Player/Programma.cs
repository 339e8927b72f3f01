// The Player stand-in: Unity's player program is not rebuilt, so this console program does the
// host's part and no more. It starts the leaderboard stand-in on its file (unless WWW_REDIRECT is
// given), registers the scene builders, loads the first scene and runs frames at 60 a second,
// taking typed commands from standard input (see Sessione).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Programma
{
    public static void Main()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_REDIRECT")))
        {
            var server = new ServerLeaderboard(ServerLeaderboard.PortaLibera(), ServerLeaderboard.FileDati()).Avvia();
            Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://games.example=http://127.0.0.1:" + server.Porta);
        }
        Motore.Reimposta();
        Scene.Registra();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scene.Prima);

        var righe = new BlockingCollection<string>();
        new Thread(() =>
        {
            string riga;
            while ((riga = Console.ReadLine()) != null) righe.Add(riga);
            righe.Add("quit");
        }) { IsBackground = true }.Start();

        var sessione = new Sessione(true);
        while (!Motore.UscitaRichiesta)
        {
            if (!righe.TryTake(out string comando)) { sessione.Fotogramma(); continue; }
            if (Console.IsInputRedirected) Console.WriteLine("> " + comando);
            if (!sessione.Esegui(comando)) break;
        }
    }
}

// Stand-in for the game's own leaderboard server (the PHP pages that EasyLeaderboard posts to),
// which can't be had here: an HttpListener on 127.0.0.1 keeping every table's players in memory
// and, when given a file, in that file too (a line a player: table, id, username and score,
// separated by tabs), read at the start and written again after every change.
// Start: dotnet run --project stubs/LeaderboardServer -- PORT (the file: see FileDati)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class ServerLeaderboard
{
    class Giocatore
    {
        public int id, score;
        public string username;
    }

    class Tabella
    {
        public readonly List<Giocatore> giocatori = new List<Giocatore>();
        public int ultimoId;

        /// <summary>Highest score first; equal scores in registration order.</summary>
        public List<Giocatore> Classifica() => giocatori.OrderByDescending(g => g.score).ThenBy(g => g.id).ToList();
    }

    readonly Dictionary<string, Tabella> tabelle = new Dictionary<string, Tabella>();
    readonly HttpListener ascoltatore = new HttpListener();
    readonly string file;

    public int Porta { get; }

    /// <summary>Without a file the tables live in memory only; a missing file means empty tables.</summary>
    public ServerLeaderboard(int porta, string file = null)
    {
        Porta = porta;
        ascoltatore.Prefixes.Add("http://127.0.0.1:" + porta + "/");
        this.file = file;
        if (file == null || !File.Exists(file)) return;
        foreach (string riga in File.ReadAllLines(file))
        {
            string[] parti = riga.Split('\t');
            if (!tabelle.TryGetValue(parti[0], out Tabella tabella)) tabelle[parti[0]] = tabella = new Tabella();
            var giocatore = new Giocatore { id = int.Parse(parti[1]), username = parti[2], score = int.Parse(parti[3]) };
            tabella.giocatori.Add(giocatore);
            tabella.ultimoId = Math.Max(tabella.ultimoId, giocatore.id);
        }
    }

    /// <summary>The file of the Player and of Main: LEADERBOARD_DATA, or one fixed file in the user's local data folder.</summary>
    public static string FileDati()
    {
        string file = Environment.GetEnvironmentVariable("LEADERBOARD_DATA");
        if (string.IsNullOrEmpty(file))
            file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ServerLeaderboard", "classifica.tsv");
        string cartella = Path.GetDirectoryName(Path.GetFullPath(file));
        Directory.CreateDirectory(cartella);
        return file;
    }

    void Salva()
    {
        if (file == null) return;
        File.WriteAllLines(file, tabelle.SelectMany(t => t.Value.giocatori.Select(g => t.Key + "\t" + g.id + "\t" + g.username + "\t" + g.score)));
    }

    /// <summary>A port on the loopback that nothing listens on right now.</summary>
    public static int PortaLibera()
    {
        var prova = new TcpListener(IPAddress.Loopback, 0);
        prova.Start();
        int porta = ((IPEndPoint)prova.LocalEndpoint).Port;
        prova.Stop();
        return porta;
    }

    public ServerLeaderboard Avvia()
    {
        ascoltatore.Start();
        Task.Run(Ascolta);
        return this;
    }

    public void Ferma() => ascoltatore.Close();

    async Task Ascolta()
    {
        while (ascoltatore.IsListening)
        {
            HttpListenerContext contesto;
            try { contesto = await ascoltatore.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Rispondi(contesto));
        }
    }

    void Rispondi(HttpListenerContext contesto)
    {
        int stato;
        string corpo;
        try
        {
            string pagina = contesto.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? "";
            string dati = new StreamReader(contesto.Request.InputStream, Encoding.UTF8).ReadToEnd();
            Dictionary<string, string> campi = dati.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Split('=', 2))
                .GroupBy(c => WebUtility.UrlDecode(c[0]))
                .ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First().Length > 1 ? g.First()[1] : ""));
            lock (tabelle) (stato, corpo) = Esegui(pagina, campi);
        }
        catch (Exception e) { (stato, corpo) = (500, e.Message); }
        byte[] risposta = Encoding.UTF8.GetBytes(corpo);
        contesto.Response.StatusCode = stato;
        contesto.Response.ContentType = "text/plain; charset=utf-8";
        contesto.Response.OutputStream.Write(risposta, 0, risposta.Length);
        contesto.Response.Close();
    }

    (int, string) Esegui(string pagina, Dictionary<string, string> campi)
    {
        if (pagina == "ConnectionTest.txt") return (200, "ok");
        if (!campi.TryGetValue("nomeDatabase", out string nomeTabella) || nomeTabella == "") return (400, "nomeDatabase mancante");
        if (!tabelle.TryGetValue(nomeTabella, out Tabella tabella)) tabelle[nomeTabella] = tabella = new Tabella();

        switch (pagina)
        {
            case "RegistraGiocatore.php":
                if (!campi.TryGetValue("username", out string nome) || nome == "") return (400, "username mancante");
                var nuovo = new Giocatore { id = ++tabella.ultimoId, username = nome };
                tabella.giocatori.Add(nuovo);
                Salva();
                return (200, nuovo.id.ToString());

            case "GetScores.php":
                if (!Intero(campi, "giocatoriDaScaricare", out int quanti)) return (400, "giocatoriDaScaricare non valido");
                return (200, string.Join("*", tabella.Classifica().Take(quanti).Select(g => "_" + g.id + "_" + g.username + "_" + g.score)));
        }

        if (!Intero(campi, "id", out int id)) return (400, "id non valido");
        Giocatore giocatore = tabella.giocatori.Find(g => g.id == id);
        if (giocatore == null) return (404, "Giocatore non trovato");

        switch (pagina)
        {
            case "SubmitScore.php":
                if (!Intero(campi, "score", out int punteggio)) return (400, "score non valido");
                giocatore.score = Math.Max(giocatore.score, punteggio);
                Salva();
                return (200, "Punteggio salvato");
            case "GetPosition.php":
                return (200, (tabella.Classifica().IndexOf(giocatore) + 1).ToString());
            case "ChangeUsername.php":
                if (!campi.TryGetValue("username", out string nuovoNome) || nuovoNome == "") return (400, "username mancante");
                giocatore.username = nuovoNome;
                Salva();
                return (200, "Nome cambiato");
        }
        return (404, "Pagina sconosciuta");
    }

    static bool Intero(Dictionary<string, string> campi, string nome, out int valore)
    {
        valore = 0;
        return campi.TryGetValue(nome, out string testo) && int.TryParse(testo, out valore);
    }

    public static void Main(string[] args)
    {
        int porta = args.Length > 0 ? int.Parse(args[0]) : PortaLibera();
        new ServerLeaderboard(porta, FileDati()).Avvia();
        Console.WriteLine("Server della classifica su http://127.0.0.1:" + porta + "/ (Ctrl+C per fermarlo)");
        Task.Delay(-1).Wait();
    }
}

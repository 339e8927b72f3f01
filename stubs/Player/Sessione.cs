// Part of the Player stand-in: the typed commands, turned into frames and input as Unity's player
// would turn taps into input. The tests call the same commands, with frames unpaced.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Sessione
{
    public const float Passo = 1f / 60f;
    readonly bool cadenzata;
    readonly Stopwatch orologio = Stopwatch.StartNew();
    double prossimo;

    /// <summary>Paced: 60 frames a second in real time. Unpaced (tests): as fast as they run.</summary>
    public Sessione(bool cadenzata) { this.cadenzata = cadenzata; }

    public void Fotogramma()
    {
        Motore.Fotogramma(Passo);
        if (!cadenzata) return;
        prossimo = Math.Max(prossimo + Passo, orologio.Elapsed.TotalSeconds - 0.25);
        double anticipo = prossimo - orologio.Elapsed.TotalSeconds;
        if (anticipo > 0) Thread.Sleep(TimeSpan.FromSeconds(anticipo));
    }

    public void Aspetta(float secondi)
    {
        for (int i = 0; i < Math.Round(secondi / Passo) && !Motore.UscitaRichiesta; i++) Fotogramma();
    }

    /// <summary>Runs one command line; false when the program should end.</summary>
    public bool Esegui(string riga)
    {
        string[] parti = riga.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parti.Length == 0) return true;
        string resto = parti.Length > 1 ? parti[1].Trim() : "";
        switch (parti[0])
        {
            case "wait": Aspetta(Numero(resto, 1)); break;
            case "click": Clicca(resto); break;
            case "press": Premi(resto, 0); break;
            case "hold":
                int spazio = resto.LastIndexOf(' ');
                if (spazio < 0) { Console.WriteLine("Uso: hold NOME SECONDI"); break; }
                Premi(resto.Substring(0, spazio), Numero(resto.Substring(spazio + 1), 0.5f));
                break;
            case "key":
                if (!Enum.TryParse(resto, true, out KeyCode tasto)) { Console.WriteLine("Tasto sconosciuto: " + resto); break; }
                Motore.PremiTasto(tasto);
                Fotogramma();
                break;
            case "type": Scrivi(resto); break;
            case "show": Console.Write(Mostra()); break;
            case "quit": return false;
            default:
                Console.WriteLine("Comandi: wait S | click [X Y] | press NOME [N] | hold NOME S | key TASTO | type TESTO | show | quit");
                break;
        }
        return !Motore.UscitaRichiesta;
    }

    static float Numero(string testo, float predefinito) =>
        float.TryParse(testo, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : predefinito;

    /// <summary>Mouse button 0 down for a frame, then up, with no UI object under the pointer.</summary>
    void Clicca(string dove)
    {
        string[] xy = dove.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Motore.PosizioneMouse = xy.Length == 2
            ? new Vector3(Numero(xy[0], 0), Numero(xy[1], 0), 0)
            : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Motore.PuntatoreSuUI = false;
        Motore.ImpostaMouse(0, true);
        Fotogramma();
        Motore.ImpostaMouse(0, false);
        Fotogramma();
    }

    /// <summary>A tap (or a press held that long) on the Nth active object of that name.</summary>
    void Premi(string argomento, float secondi)
    {
        string nome = argomento;
        int n = 1;
        int spazio = argomento.LastIndexOf(' ');
        if (spazio > 0 && int.TryParse(argomento.Substring(spazio + 1), out int indice)) { nome = argomento.Substring(0, spazio); n = indice; }
        GameObject bersaglio = Attivi().Where(go => go.name == nome).Skip(n - 1).FirstOrDefault();
        if (!bersaglio) { Console.WriteLine("Nessun oggetto attivo di nome " + nome); return; }
        Motore.PosizioneMouse = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Motore.PuntatoreSuUI = true;
        Motore.ImpostaMouse(0, true);
        // The target is handed to the engine directly rather than found by a raycast from the
        // pointer position, as Unity's EventSystem does, so the press reaches the named object
        // while the pointer stays at the screen centre.
        Motore.AccodaPuntatore(bersaglio, TipoPuntatore.Giu);
        Fotogramma();
        Aspetta(secondi);
        Motore.ImpostaMouse(0, false);
        Motore.AccodaPuntatore(bersaglio, TipoPuntatore.Su);
        Fotogramma();
        Motore.PuntatoreSuUI = false;
    }

    void Scrivi(string testo)
    {
        InputField campo = Attivi().Select(go => go.GetComponent<InputField>()).FirstOrDefault(c => c);
        if (!campo) Console.WriteLine("Nessun campo di testo in questa scena");
        else if (!campo.interactable) Console.WriteLine("Il campo di testo non accetta testo");
        else campo.text = testo;
        Fotogramma();
    }

    /// <summary>Active objects in tree order: roots in creation order, each followed by its children.</summary>
    public static IEnumerable<GameObject> Attivi()
    {
        var radici = Motore.Oggetti.Where(go => go.transform.parent == null && go.activeInHierarchy && !go.name.StartsWith("~"));
        return radici.SelectMany(Discendenti);
    }

    static IEnumerable<GameObject> Discendenti(GameObject go)
    {
        yield return go;
        foreach (Transform figlio in go.transform)
            if (figlio.gameObject.activeSelf)
                foreach (GameObject d in Discendenti(figlio.gameObject)) yield return d;
    }

    static string Mostra()
    {
        var testo = new StringBuilder("Scena: " + Motore.ScenaCorrente + "\n");
        foreach (GameObject go in Attivi())
        {
            int profondita = 0;
            for (Transform t = go.transform.parent; t != null; t = t.parent) profondita++;
            testo.Append(new string(' ', 2 * profondita + 2)).Append(go.name);
            string scritto = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text
                ?? go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<InputField>()?.text;
            if (scritto != null) testo.Append(": \"").Append(scritto).Append('"');
            testo.Append('\n');
        }
        return testo.ToString();
    }
}

// Stand-in for Unity's runtime services (UnityEngine): Time, Input, Screen, Application, Debug,
// PlayerPrefs (a file under persistentDataPath) and WWW (real HTTP through HttpClient).
// Settings: UNITY_PERSISTENT_DATA_PATH, UNITY_PLATFORM, WWW_REDIRECT ("FROM=TO;..."), LANG.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static double tempo, tempoReale;
        static float delta, deltaReale;

        public static float deltaTime => delta;
        public static float unscaledDeltaTime => deltaReale;
        public static float time => (float)tempo;
        public static float unscaledTime => (float)tempoReale;
        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// Time moves only when Avanza is called. Unlike Unity, deltaTime is not capped by
        /// maximumDeltaTime, so a large step passes through whole, scaled by timeScale.
        /// </summary>
        internal static void Avanza(float dt)
        {
            deltaReale = dt;
            delta = dt * timeScale;
            tempoReale += deltaReale;
            tempo += delta;
        }

        internal static void Reimposta() { tempo = tempoReale = 0; delta = deltaReale = 0; timeScale = 1f; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        public static bool GetMouseButton(int button) => Motore.mouseOra[button];
        public static bool GetMouseButtonDown(int button) => Motore.mouseOra[button] && !Motore.mousePrima[button];
        public static bool GetMouseButtonUp(int button) => !Motore.mouseOra[button] && Motore.mousePrima[button];
        public static Vector3 mousePosition => Motore.PosizioneMouse;
        /// <summary>
        /// Fixed at true here, while Unity reports whether a mouse is actually detected.
        /// </summary>
        public static bool mousePresent => true;
        public static int touchCount => Motore.Tocchi.Length;
        public static Touch GetTouch(int index) => Motore.Tocchi[index];
        public static bool GetKeyDown(KeyCode key) => Motore.tastiGiu.Contains(key);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A phone held upright.</summary>
    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, unlike Unity's Screen, which reports the real display or window size in
        /// pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
        Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static SystemLanguage systemLanguage { get; private set; }
        public static RuntimePlatform platform { get; private set; }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        public static string persistentDataPath { get; private set; }
        public static string temporaryCachePath { get; private set; }

        static Application() => Reimposta();

        internal static void Reimposta()
        {
            systemLanguage = Lingua(Environment.GetEnvironmentVariable("LANG"));
            // The platform comes from UNITY_PLATFORM and falls back to Android when that is unset
            // or does not parse, while Unity reports the platform actually running.
            platform = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;
            string dati = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(dati))
                dati = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-player");
            persistentDataPath = Directory.CreateDirectory(dati).FullName;
            temporaryCachePath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-player-cache")).FullName;
            targetFrameRate = -1;
        }

        /// <summary>"it_IT.UTF-8" gives Italian; an unknown or missing language gives English.</summary>
        static SystemLanguage Lingua(string lang)
        {
            string codice = (lang ?? "").Split('.', '@')[0].Split('_')[0];
            switch (codice)
            {
                case "it": return SystemLanguage.Italian;
                case "fr": return SystemLanguage.French;
                case "de": return SystemLanguage.German;
                case "es": return SystemLanguage.Spanish;
            }
            if (codice.Length < 2 || codice == "POSIX") return SystemLanguage.English;
            try
            {
                string nome = new CultureInfo(codice).EnglishName.Split(' ')[0];
                return Enum.TryParse(nome, out SystemLanguage l) ? l : SystemLanguage.English;
            }
            catch (CultureNotFoundException) { return SystemLanguage.English; }
        }

        /// <summary>There is no browser here: the URL is printed.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit() => Motore.Esci();

        /// <summary>
        /// Listeners always get an empty stack trace in this stub, while Unity passes the captured
        /// trace text.
        /// </summary>
        internal static void Registra(string messaggio, LogType tipo) => logMessageReceived?.Invoke(messaggio, "", tipo);
    }

    public static class Debug
    {
        public static void Log(object message) => Scrivi(message, LogType.Log, "");
        public static void LogWarning(object message) => Scrivi(message, LogType.Warning, "Warning: ");
        public static void LogError(object message) => Scrivi(message, LogType.Error, "Error: ");
        public static void LogException(Exception exception) => Scrivi(exception, LogType.Exception, "Exception: ");

        static void Scrivi(object messaggio, LogType tipo, string prefisso)
        {
            string testo = messaggio?.ToString() ?? "Null";
            Console.WriteLine(prefisso + testo);
            Application.Registra(testo, tipo);
        }
    }

    /// <summary>Kept in PlayerPrefs.txt under persistentDataPath, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> valori;

        static string Percorso => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Valori
        {
            get
            {
                if (valori != null) return valori;
                valori = new Dictionary<string, object>();
                if (File.Exists(Percorso))
                    foreach (string riga in File.ReadAllLines(Percorso, Encoding.UTF8))
                    {
                        string[] parti = riga.Split('\t');
                        if (parti.Length != 3) continue;
                        string chiave = Uri.UnescapeDataString(parti[1]), valore = Uri.UnescapeDataString(parti[2]);
                        valori[chiave] = parti[0] switch
                        {
                            "i" => int.Parse(valore, CultureInfo.InvariantCulture),
                            _ => valore
                        };
                    }
                return valori;
            }
        }

        internal static void Ricarica() => valori = null;

        public static void SetInt(string key, int value) => Valori[key] = value;
        public static void SetString(string key, string value) => Valori[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Valori.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Valori.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Valori.ContainsKey(key);

        public static void Save()
        {
            var righe = new List<string>();
            foreach (var coppia in Valori)
            {
                string tipo = coppia.Value is int ? "i" : "s";
                string valore = Convert.ToString(coppia.Value, CultureInfo.InvariantCulture);
                righe.Add(tipo + "\t" + Uri.EscapeDataString(coppia.Key) + "\t" + Uri.EscapeDataString(valore));
            }
            File.WriteAllLines(Percorso, righe, new UTF8Encoding(false));
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> campi = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => campi.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>Real HTTP in the background; a coroutine waits on it. WWW_REDIRECT rewrites the URL's start.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        volatile bool fatto;
        string testo = "", errore;

        public string url { get; }
        public bool isDone => fatto;
        public string text => fatto ? testo : "";
        public string error => fatto ? errore : null;
        public override bool keepWaiting => !fatto;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            // Unity's WWW keeps the URL as given, but here url holds the rewritten one. The first
            // "FROM=TO" rule whose FROM begins the URL replaces those leading characters with TO.
            // For example, "FROM/x" becomes "TO/x".
            this.url = Reindirizza(url);
            Task.Run(() => Esegui(form));
        }

        static string Reindirizza(string url)
        {
            foreach (string regola in (Environment.GetEnvironmentVariable("WWW_REDIRECT") ?? "").Split(';'))
            {
                int uguale = regola.IndexOf('=');
                if (uguale > 0 && url.StartsWith(regola.Substring(0, uguale), StringComparison.Ordinal))
                    return regola.Substring(uguale + 1) + url.Substring(uguale);
            }
            return url;
        }

        async Task Esegui(WWWForm form)
        {
            try
            {
                using HttpResponseMessage risposta = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.campi));
                testo = await risposta.Content.ReadAsStringAsync();
                if (!risposta.IsSuccessStatusCode) errore = (int)risposta.StatusCode + " " + risposta.ReasonPhrase;
            }
            catch (Exception e) { errore = "Cannot connect to destination host: " + e.Message; }
            fatto = true;
        }
    }
}

// Stand-in for the Unity player loop (no Unity here): the host program drives frames, registers
// scene builders and sets input through Motore. Messages (Awake, OnEnable, Start, Update,
// OnDisable, OnRenderImage, OnApplicationQuit) are found by name, coroutines and destroys run as
// in Unity's frame order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum TipoPuntatore { Giu, Su, Entra, Esci }

    public static class Motore
    {
        static readonly List<GameObject> oggetti = new List<GameObject>();
        static readonly List<Behaviour> comportamenti = new List<Behaviour>();
        static readonly List<Coroutine> coroutine = new List<Coroutine>();
        static readonly List<Object> daDistruggere = new List<Object>();
        static readonly List<GameObject> creati = new List<GameObject>();
        static readonly List<(GameObject, TipoPuntatore)> codaPuntatore = new List<(GameObject, TipoPuntatore)>();
        static readonly Dictionary<string, Action> scene = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> metodi = new Dictionary<(Type, string, int), MethodInfo>();
        static string scenaInSospeso;
        static int sospensione;

        static int fotogramma;
        internal static readonly bool[] mouseOra = new bool[3], mousePrima = new bool[3];
        internal static readonly HashSet<KeyCode> tastiGiu = new HashSet<KeyCode>();

        /// <summary>The loaded scene's name.</summary>
        public static string ScenaCorrente { get; private set; } = "";
        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool UscitaRichiesta { get; internal set; }
        /// <summary>True while the host's pointer is on a UI object (EventSystem.IsPointerOverGameObject).</summary>
        public static bool PuntatoreSuUI { get; set; }
        public static Vector3 PosizioneMouse { get; set; }
        public static Touch[] Tocchi { get; set; } = new Touch[0];
        /// <summary>What the stand-in renderer's last Graphics.Blit received.</summary>
        public static (RenderTexture sorgente, RenderTexture destinazione, Material materiale) UltimoBlit { get; internal set; }

        /// <summary>Every live object, in creation order.</summary>
        public static IEnumerable<GameObject> Oggetti => oggetti.FindAll(o => !o.distrutto);

        /// <summary>Back to a fresh start: no objects, time 0, settings read again.</summary>
        public static void Reimposta()
        {
            foreach (GameObject go in oggetti) Segna(go);
            oggetti.Clear(); comportamenti.Clear(); coroutine.Clear(); daDistruggere.Clear(); creati.Clear();
            codaPuntatore.Clear(); scene.Clear(); tastiGiu.Clear();
            scenaInSospeso = null; ScenaCorrente = ""; sospensione = 0; fotogramma = 0;
            Array.Clear(mouseOra); Array.Clear(mousePrima);
            UscitaRichiesta = false; PuntatoreSuUI = false; PosizioneMouse = Vector3.zero; Tocchi = new Touch[0];
            UltimoBlit = default;
            Time.Reimposta();
            Application.Reimposta();
            PlayerPrefs.Ricarica();
            SceneManager.Reimposta();
            EventSystem.current = null;
            Advertisements.Advertisement.Reimposta();
        }

        public static void RegistraScena(string nome, Action costruttore) => scene[nome] = costruttore;

        /// <summary>The mouse button's state from the next frame on.</summary>
        public static void ImpostaMouse(int pulsante, bool premuto) => mouseOra[pulsante] = premuto;

        /// <summary>That key is down for the next frame only.</summary>
        public static void PremiTasto(KeyCode tasto) => tastiGiu.Add(tasto);

        /// <summary>A pointer event delivered to the object's components during the next frame.</summary>
        public static void AccodaPuntatore(GameObject bersaglio, TipoPuntatore tipo) => codaPuntatore.Add((bersaglio, tipo));

        /// <summary>One frame of dt seconds.</summary>
        public static void Fotogramma(float dt)
        {
            fotogramma++;
            Time.Avanza(dt);
            if (scenaInSospeso != null) CaricaScena();

            foreach (Behaviour b in comportamenti.ToArray())
                if (Pronto(b) && !b.avviato) { b.avviato = true; Invia(b, "Start"); }

            foreach (var (bersaglio, tipo) in codaPuntatore.ToArray()) ConsegnaPuntatore(bersaglio, tipo);
            codaPuntatore.Clear();

            // Only Start and Update reach behaviours during the frame. Unity also sends
            // FixedUpdate, LateUpdate and OnGUI, and this loop sends none of them.
            foreach (Behaviour b in comportamenti.ToArray())
                if (Pronto(b) && b.avviato) Invia(b, "Update");

            EseguiCoroutine(false);
            Disegna();
            EseguiCoroutine(true);

            // Pending destroys run here, after rendering and the end-of-frame coroutines. Unity
            // finishes them after the Update loop and before rendering. As a result, a camera or
            // graphic destroyed during Update still draws once in this stub.
            while (daDistruggere.Count > 0)
            {
                Object o = daDistruggere[0];
                daDistruggere.RemoveAt(0);
                DistruggiSubito(o);
            }
            Pulisci();
            Array.Copy(mouseOra, mousePrima, 3);
            tastiGiu.Clear();
        }

        static bool Pronto(Behaviour b) => !b.distrutto && b.sveglio && b.enabled && b.go.activeInHierarchy;

        /// <summary>
        /// Events reach only the target's own enabled components, and the event data carries only
        /// the position. Unity's input module sends pointer down to the nearest ancestor that
        /// handles it and enter and exit to the parents too. It also fills fields such as the
        /// button and the press position.
        /// </summary>
        static void ConsegnaPuntatore(GameObject bersaglio, TipoPuntatore tipo)
        {
            if (!bersaglio || !bersaglio.activeInHierarchy) return;
            var dati = new PointerEventData(EventSystem.current) { position = PosizioneMouse };
            foreach (Component c in bersaglio.componenti.ToArray())
            {
                if (c is Behaviour b && (!b.enabled || b.distrutto)) continue;
                try
                {
                    switch (tipo)
                    {
                        case TipoPuntatore.Giu: (c as IPointerDownHandler)?.OnPointerDown(dati); break;
                        case TipoPuntatore.Su: (c as IPointerUpHandler)?.OnPointerUp(dati); break;
                        case TipoPuntatore.Entra: (c as IPointerEnterHandler)?.OnPointerEnter(dati); break;
                        case TipoPuntatore.Esci: (c as IPointerExitHandler)?.OnPointerExit(dati); break;
                    }
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Disegna()
        {
            foreach (Behaviour b in comportamenti.ToArray())
            {
                if (b is Camera cam && Pronto(cam))
                {
                    var sorgente = new RenderTexture(Screen.width, Screen.height, 24);
                    var destinazione = new RenderTexture(Screen.width, Screen.height, 24);
                    foreach (Component c in cam.go.componenti.ToArray())
                        if (c is MonoBehaviour mb && Pronto(mb)) Invia(mb, "OnRenderImage", sorgente, destinazione);
                }
                else if (b is UI.Graphic g && Pronto(g)) g.Ricostruisci();
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static void RichiediScena(string nome) => scenaInSospeso = nome;

        static void CaricaScena()
        {
            string nome = scenaInSospeso;
            scenaInSospeso = null;
            if (!scene.TryGetValue(nome, out Action costruttore))
            {
                Debug.LogError("Scene '" + nome + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in oggetti.ToArray())
                if (!go.distrutto && go.transform.parent == null && !go.persistente) DistruggiSubito(go);
            Pulisci();

            creati.Clear();
            sospensione++;
            try { costruttore(); }
            finally { sospensione--; }
            ScenaCorrente = nome;
            SvegliaCreati();
            SceneManager.Caricata(new Scene { name = nome });
        }

        static void SvegliaCreati()
        {
            if (sospensione > 0) return;
            GameObject[] nuovi = creati.ToArray();
            creati.Clear();
            foreach (GameObject go in nuovi)
                if (go.activeInHierarchy) Attiva(go);
        }

        // ---------------------------------------------------------------- objects

        internal static void RegistraOggetto(GameObject go)
        {
            oggetti.Add(go);
            if (sospensione > 0) creati.Add(go);
        }

        internal static Component AggiungiComponente(GameObject go, Type tipo)
        {
            if (typeof(Transform).IsAssignableFrom(tipo))
                return tipo == typeof(RectTransform) && !(go.transform is RectTransform) ? FaiRect(go) : go.transform;
            var c = (Component)Activator.CreateInstance(tipo, true);
            c.go = go;
            go.componenti.Add(c);
            Serializzazione.RiempiPredefiniti(c);
            if (c is Behaviour b)
            {
                comportamenti.Add(b);
                if (sospensione == 0 && go.activeInHierarchy) Sveglia(b);
            }
            return c;
        }

        /// <summary>A RectTransform takes the place of the object's Transform, keeping its pose and links.</summary>
        static RectTransform FaiRect(GameObject go)
        {
            Transform vecchio = go.transform;
            var rt = new RectTransform { go = go, lp = vecchio.lp, lr = vecchio.lr, ls = vecchio.ls, genitore = vecchio.genitore, figli = vecchio.figli };
            if (vecchio.genitore != null) vecchio.genitore.figli[vecchio.genitore.figli.IndexOf(vecchio)] = rt;
            foreach (Transform f in rt.figli) f.genitore = rt;
            go.componenti[go.componenti.IndexOf(vecchio)] = rt;
            go.transform = rt;
            vecchio.distrutto = true;
            return rt;
        }

        internal static void ImpostaAttivo(GameObject go, bool valore)
        {
            if (go.attivoSelf == valore) return;
            bool prima = go.activeInHierarchy;
            go.attivoSelf = valore;
            CambioAttivazione(go, prima);
        }

        internal static void CambioAttivazione(GameObject go, bool prima)
        {
            if (sospensione > 0) return;
            bool ora = go.activeInHierarchy;
            if (prima && !ora) Disattiva(go);
            else if (!prima && ora) Attiva(go);
        }

        static void Sveglia(Behaviour b)
        {
            if (!b.sveglio) { b.sveglio = true; Invia(b, "Awake"); }
            if (b.enabled && !b.abilitato && !b.distrutto && b.go.activeInHierarchy) { b.abilitato = true; Invia(b, "OnEnable"); }
        }

        static void Attiva(GameObject go)
        {
            foreach (Component c in go.componenti.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is Behaviour b && !b.distrutto) Sveglia(b);
            }
            foreach (Transform f in go.transform.figli.ToArray())
                if (f.go.activeInHierarchy) Attiva(f.go);
        }

        static void Disattiva(GameObject go)
        {
            foreach (Component c in go.componenti.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                FermaCoroutineDi(b);
                if (b.abilitato) { b.abilitato = false; Invia(b, "OnDisable"); }
            }
            foreach (Transform f in go.transform.figli.ToArray())
                if (f.go.attivoSelf) Disattiva(f.go);
        }

        internal static void AggiornaAbilitazione(Behaviour b)
        {
            if (sospensione > 0 || !b.sveglio || b.distrutto || !b.go.activeInHierarchy) return;
            if (b.enabled && !b.abilitato) { b.abilitato = true; Invia(b, "OnEnable"); }
            else if (!b.enabled && b.abilitato) { b.abilitato = false; Invia(b, "OnDisable"); }
        }

        internal static void Distruggi(Object o)
        {
            if (o && !daDistruggere.Contains(o)) daDistruggere.Add(o);
        }

        /// <summary>
        /// Destroying a behaviour sends OnDisable but never OnDestroy. Unity sends OnDestroy to
        /// each destroyed behaviour that had been awake, including those removed by a scene change.
        /// </summary>
        static void DistruggiSubito(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy && sospensione == 0) Disattiva(go);
                go.transform.genitore?.figli.Remove(go.transform);
                Segna(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    FermaCoroutineDi(b);
                    if (b.abilitato) { b.abilitato = false; Invia(b, "OnDisable"); }
                }
                c.distrutto = true;
                c.go.componenti.Remove(c);
            }
            else o.distrutto = true;
        }

        static void Segna(GameObject go)
        {
            go.distrutto = true;
            foreach (Component c in go.componenti)
            {
                c.distrutto = true;
                if (c is Behaviour b) FermaCoroutineDi(b);
            }
            foreach (Transform f in go.transform.figli) Segna(f.go);
        }

        static void Pulisci()
        {
            oggetti.RemoveAll(o => o.distrutto);
            comportamenti.RemoveAll(b => b.distrutto);
        }

        /// <summary>Copies a hierarchy with its components' serialized fields, as Unity's Instantiate.</summary>
        internal static Object Clona(Object originale, Vector3? posizione, Quaternion rotazione)
        {
            GameObject sorgente = originale as GameObject ?? (originale as Component)?.gameObject;
            if (!sorgente) throw new ArgumentException("The Object you want to instantiate is null.");
            var mappa = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copia;
            sospensione++;
            try
            {
                copia = CopiaGerarchia(sorgente, null, mappa);
                copia.name = sorgente.name + "(Clone)";
                foreach (var coppia in mappa)
                    if (coppia.Key is Component c && !(c is Transform))
                        Serializzazione.CopiaCampi(c, coppia.Value, mappa);
                copia.transform.position = posizione ?? sorgente.transform.position;
                copia.transform.rotation = posizione.HasValue ? rotazione : sorgente.transform.rotation;
            }
            finally { sospensione--; }
            SvegliaCreati();
            return originale is Component ? mappa[originale] : copia;
        }

        static GameObject CopiaGerarchia(GameObject src, Transform genitore, Dictionary<Object, Object> mappa)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, attivoSelf = src.attivoSelf };
            if (src.transform is RectTransform rect) FaiRect(g).sizeDelta = rect.sizeDelta;
            g.transform.lp = src.transform.lp;
            g.transform.lr = src.transform.lr;
            g.transform.ls = src.transform.ls;
            mappa[src] = g;
            mappa[src.transform] = g.transform;
            if (genitore != null) { g.transform.genitore = genitore; genitore.figli.Add(g.transform); }
            foreach (Component c in src.componenti)
            {
                if (c is Transform || c.distrutto) continue;
                var nuovo = (Component)Activator.CreateInstance(c.GetType(), true);
                nuovo.go = g;
                g.componenti.Add(nuovo);
                if (nuovo is Behaviour b) comportamenti.Add(b);
                mappa[c] = nuovo;
            }
            foreach (Transform f in src.transform.figli)
                if (!f.distrutto) CopiaGerarchia(f.go, g.transform, mappa);
            return g;
        }

        // ---------------------------------------------------------------- messages

        internal static void Invia(Behaviour b, string nome, params object[] argomenti)
        {
            Type tipo = b.GetType();
            if (!metodi.TryGetValue((tipo, nome, argomenti.Length), out MethodInfo m))
            {
                for (Type t = tipo; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                    foreach (MethodInfo candidato in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidato.Name == nome && candidato.GetParameters().Length == argomenti.Length) { m = candidato; break; }
                metodi[(tipo, nome, argomenti.Length)] = m;
            }
            if (m == null) return;
            try
            {
                object risultato = m.Invoke(b, argomenti);
                if (risultato is IEnumerator routine && b is MonoBehaviour mb) AvviaCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        /// <summary>Application.Quit: OnApplicationQuit to every awake behaviour, then the host stops.</summary>
        internal static void Esci()
        {
            foreach (Behaviour b in comportamenti.ToArray())
                if (b.sveglio && !b.distrutto) Invia(b, "OnApplicationQuit");
            UscitaRichiesta = true;
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine AvviaCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.distrutto || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            string nome = routine.GetType().Name;
            int fine = nome.IndexOf('>');
            var c = new Coroutine { proprietario = mb, routine = routine, nome = nome.StartsWith("<") && fine > 0 ? nome.Substring(1, fine - 1) : nome };
            coroutine.Add(c);
            Passo(c);
            return c;
        }

        static void Passo(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.finita = true; return; }
            }
            catch (Exception e) { c.finita = true; Debug.LogException(e); return; }
            c.attesa = c.routine.Current;
            c.passo = fotogramma;
            if (c.attesa is WaitForSeconds w) c.scadenza = Time.tempo + w.secondi;
        }

        /// <summary>
        /// A name matches the name stored when the coroutine started, which is taken from its
        /// iterator's type. Unity's StopCoroutine(string) stops only coroutines started through
        /// StartCoroutine(string), an overload this MonoBehaviour does not have.
        /// </summary>
        internal static void FermaCoroutine(MonoBehaviour mb, Coroutine c, string nome)
        {
            foreach (Coroutine x in coroutine)
                if (x.proprietario == (object)mb && (c == null ? nome == null || x.nome == nome : x == c)) x.finita = true;
        }

        static void FermaCoroutineDi(Behaviour b)
        {
            foreach (Coroutine x in coroutine)
                if (x.proprietario == (object)b) x.finita = true;
        }

        static void EseguiCoroutine(bool fineFotogramma)
        {
            foreach (Coroutine c in coroutine.ToArray())
            {
                if (c.finita) continue;
                if (c.proprietario.distrutto || !c.proprietario.go.activeInHierarchy) { c.finita = true; continue; }
                bool attesaFine = c.attesa is WaitForEndOfFrame;
                if (attesaFine != fineFotogramma || (!attesaFine && c.passo == fotogramma)) continue;
                // A yielded IEnumerator falls to the last arm and resumes the caller next frame
                // without being run. Unity instead runs it as a nested coroutine and waits for it
                // to finish.
                bool pronto = c.attesa switch
                {
                    WaitForSeconds _ => Time.tempo >= c.scadenza,
                    Coroutine figlia => figlia.finita,
                    CustomYieldInstruction istruzione => !istruzione.keepWaiting,
                    _ => true
                };
                if (pronto) Passo(c);
            }
            coroutine.RemoveAll(c => c.finita);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour proprietario;
        internal IEnumerator routine;
        internal string nome;
        internal object attesa;
        internal double scadenza;
        internal int passo;
        internal bool finita;
    }

    /// <summary>Scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float secondi;
        public WaitForSeconds(float seconds) { secondi = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>Unscaled time, counted from the yield.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double fine;
        public WaitForSecondsRealtime(float time) { fine = Time.tempoReale + time; }
        public override bool keepWaiting => Time.tempoReale < fine;
    }
}

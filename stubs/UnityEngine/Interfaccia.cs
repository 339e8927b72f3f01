// Stand-in for Unity's UI and event modules (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events, UnityEngine.SceneManagement), the Unity Ads SDK (UnityEngine.Advertisements:
// no ad is shown here) and TextMesh Pro (TMPro). Only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners wired by the host stand for the scene's persistent calls, and count as such.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> ascoltatori = new List<Delegate>();

        public int GetPersistentEventCount() => ascoltatori.Count;

        /// <summary>A listener whose target was copied by Instantiate points at the copy.</summary>
        internal UnityEventBase Copia(Dictionary<Object, Object> mappa)
        {
            var copia = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate d in ascoltatori)
                copia.ascoltatori.Add(d.Target is Object o && mappa.TryGetValue(o, out Object nuovo)
                    ? Delegate.CreateDelegate(d.GetType(), nuovo, d.Method) : d);
            return copia;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => ascoltatori.Add(call);
        public void Invoke() { foreach (Delegate d in ascoltatori.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => ascoltatori.Add(call);
        public void Invoke(T0 arg0) { foreach (Delegate d in ascoltatori.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are built in code by the host's builders (Motore.RegistraScena); a load happens on the next frame.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string sceneName) => Motore.RichiediScena(sceneName);
        internal static void Caricata(Scene scena) => sceneLoaded?.Invoke(scena, LoadSceneMode.Single);
        internal static void Reimposta() => sceneLoaded = null;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    /// <summary>The host delivers pointer events (Motore.AccodaPuntatore) and says when the pointer is on UI.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// pointerId is ignored: the host's single flag answers for every pointer, where Unity
        /// checks the pointer it is given.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => Motore.PuntatoreSuUI;
        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<Vector3> vertici = new List<Vector3>();
        public int currentVertCount => vertici.Count;
        public void Clear() => vertici.Clear();
        /// <summary>
        /// Only the position is kept; color and uv0 are dropped, unlike Unity's VertexHelper, which
        /// stores them for the mesh.
        /// </summary>
        public void AddVert(Vector3 position, Color color, Vector2 uv0) => vertici.Add(position);
    }

    /// <summary>Rebuilt by the stand-in renderer when its vertices are dirty; verticiMesh is the mesh it made.</summary>
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        bool verticiSporchi;

        public int verticiMesh { get; private set; }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }

        public virtual void SetVerticesDirty() => verticiSporchi = true;
        public virtual void SetMaterialDirty() { }

        protected virtual void OnEnable() { SetVerticesDirty(); SetMaterialDirty(); }

        /// <summary>
        /// The quad is centred on the origin from sizeDelta, ignoring pivot and anchors, and no
        /// triangles are added, unlike Unity, which fills the rect's pixel-adjusted bounds and
        /// joins the corners into two triangles.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Vector2 d = rectTransform ? rectTransform.sizeDelta * 0.5f : Vector2.one;
            vh.AddVert(new Vector3(-d.x, -d.y), m_Color, Vector2.zero);
            vh.AddVert(new Vector3(-d.x, d.y), m_Color, new Vector2(0, 1));
            vh.AddVert(new Vector3(d.x, d.y), m_Color, Vector2.one);
            vh.AddVert(new Vector3(d.x, -d.y), m_Color, new Vector2(1, 0));
        }

        internal void Ricostruisci()
        {
            if (!verticiSporchi) return;
            verticiSporchi = false;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            verticiMesh = vh.currentVertCount;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        /// <summary>
        /// Setting text does not mark the vertices dirty, so verticiMesh is not rebuilt on its
        /// account; Unity's Text rebuilds its mesh when the text changes.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize = 40;
    }

    public class InputField : MonoBehaviour
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public bool interactable = true;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Setting the text raises onValueChanged, as typing does.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>No ad network here: ads are ready once initialized and "shown" at once.</summary>
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        /// <summary>The result every rewarded view reports; only a test's own call sets another.</summary>
        public static ShowResult risultatoVisione = ShowResult.Finished;

        public static void Initialize(string gameId)
        {
            Debug.Log("Advertisement.Initialize: " + gameId);
            isInitialized = true;
        }
        public static bool IsReady() => isInitialized;
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show() => Debug.Log("Advertisement.Show: annuncio");

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement.Show: " + placementId);
            showOptions?.resultCallback?.Invoke(risultatoVisione);
        }

        internal static void Reimposta() { isInitialized = false; risultatoVisione = ShowResult.Finished; }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        /// <summary>
        /// A plain field: assigning it marks nothing dirty, while TextMesh Pro's text property
        /// schedules a mesh rebuild.
        /// </summary>
        public string text = "";
        public float fontSize = 36;
    }

    public class TextMeshPro : TMP_Text { }
}

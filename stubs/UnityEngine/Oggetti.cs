// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, Transform, RectTransform and the inspector attributes.
// Lifecycle, scenes and coroutines live in Motore.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool distrutto;
        string nome = "";

        public virtual string name { get => nome; set => nome = value ?? ""; }

        static bool Nullo(Object o) => ReferenceEquals(o, null) || o.distrutto;
        public static bool operator ==(Object a, Object b) => Nullo(a) ? Nullo(b) : !Nullo(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Nullo(o);
        public override bool Equals(object o) => o is Object altro ? this == altro : o == null && distrutto;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the name alone. Unity's Object.ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Motore.Distruggi(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject go ? go.transform : (target as Component)?.transform;
            while (t != null && t.parent != null) t = t.parent;
            if (t != null) t.gameObject.persistente = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Motore.Clona(original, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Motore.Clona(original, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> componenti = new List<Component>();
        internal bool attivoSelf = true, persistente;
        /// <summary>
        /// Any string is accepted. Unity's tag setter throws for a tag not defined in the project's
        /// tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any value is stored. Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            componenti.Add(transform);
            Motore.RegistraOggetto(this);
        }

        public bool activeSelf => attivoSelf;
        public bool activeInHierarchy => !distrutto && attivoSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => Motore.ImpostaAttivo(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type tipo) => Motore.AggiungiComponente(this, tipo);

        public T GetComponent<T>()
        {
            foreach (Component c in componenti)
                if (c is T trovato && !c.distrutto) return trovato;
            return default;
        }

        public T[] GetComponents<T>() => componenti.FindAll(c => c is T && !c.distrutto).ConvertAll(c => (T)(object)c).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool sveglio, abilitato, avviato;

        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Motore.AggiornaAbilitazione(this); }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Motore.AvviaCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Motore.FermaCoroutine(this, routine, null);
        public void StopCoroutine(string methodName) => Motore.FermaCoroutine(this, null, methodName);
        public void StopAllCoroutines() => Motore.FermaCoroutine(this, null, null);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type tipo)
        {
            var so = (ScriptableObject)Activator.CreateInstance(tipo, true);
            so.name = "";
            Serializzazione.RiempiPredefiniti(so);
            return so;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform genitore;
        internal List<Transform> figli = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => genitore == null ? lp : genitore.TransformPoint(lp);
            set => lp = genitore == null ? value : genitore.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => genitore == null ? lr : genitore.rotation * lr;
            set => lr = genitore == null ? value : Quaternion.Inverse(genitore.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => genitore == null ? ls : Vector3.Scale(genitore.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 locale = lr * Vector3.Scale(ls, p) + lp;
            return genitore == null ? locale : genitore.TransformPoint(locale);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (genitore != null) p = genitore.InverseTransformPoint(p);
            Vector3 r = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Dividi(r.x, ls.x), Dividi(r.y, ls.y), Dividi(r.z, ls.z));
        }

        static float Dividi(float a, float b) => Math.Abs(b) < 1e-8f ? 0f : a / b;

        public Transform parent { get => genitore; set => SetParent(value); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == genitore) return;
            bool primaAttivo = go.activeInHierarchy;
            Vector3 pos = position, scala = lossyScale;
            Quaternion rot = rotation;
            genitore?.figli.Remove(this);
            genitore = p;
            p?.figli.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 sg = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Dividi(scala.x, sg.x), Dividi(scala.y, sg.y), Dividi(scala.z, sg.z));
            }
            Motore.CambioAttivazione(go, primaAttivo);
        }

        /// <summary>
        /// Only direct children with exactly that name are searched. Unity's Transform.Find also
        /// takes a path such as a/b to reach deeper descendants.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform f in figli)
                if (f.name == n && !f.distrutto) return f;
            return null;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) lr = lr * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(figli).GetEnumerator();
    }

    /// <summary>Anchors and pivot sit at the centre, so anchoredPosition is the local x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// Arguments to these inspector attributes are dropped. Unity's versions keep them in public
    /// fields such as header, tooltip, min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The required type is ignored, so AddComponent adds only the type asked for. Unity's
    /// AddComponent also adds the components named by RequireComponent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName; public int order; }
}

// Stand-in for Unity's built-in components and assets (UnityEngine): audio, legacy Animation,
// particles, sprites, text meshes, camera, materials and the blank renderer, sphere and 2D circle
// colliders and Physics queries. Sprites, clips and textures are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int campioni, frequenza;
        public float length => frequenza > 0 ? (float)campioni / frequenza : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, campioni = lengthSamples, frequenza = frequency };
    }

    /// <summary>Plays in real time: isPlaying holds until the clip's length (at its pitch) has run out.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool playOnAwake = true;
        public bool loop;
        double inizio = -1;

        public bool isPlaying => inizio >= 0 && clip && (loop || Time.tempoReale - inizio < clip.length / Math.Max(Math.Abs(pitch), 0.01f));

        public void Play() { if (clip) inizio = Time.tempoReale; }
        public void Stop() => inizio = -1;

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>Legacy Animation: clips by name, each running for its length in scaled time (a Loop clip keeps running).</summary>
    public class Animation : Behaviour
    {
        [Serializable]
        public class Voce { public string nome; public AnimationClip clip; }

        public AnimationClip clip;
        [SerializeField] List<Voce> voci = new List<Voce>();
        string corrente;
        double inizio;

        public void AddClip(AnimationClip clip, string newName)
        {
            voci.RemoveAll(v => v.nome == newName);
            voci.Add(new Voce { nome = newName, clip = clip });
        }

        public AnimationClip GetClip(string name) => voci.Find(v => v.nome == name)?.clip;

        public bool Play() => clip && Play(voci.Find(v => v.clip == clip)?.nome ?? clip.name);

        public bool Play(string animation)
        {
            if (!GetClip(animation) && !(clip && clip.name == animation)) return false;
            corrente = animation;
            inizio = Time.tempo;
            return true;
        }

        /// <summary>
        /// fadeLength is ignored: the named clip starts at once, with no blend, whereas Unity fades
        /// it in over fadeLength seconds while the other clips fade out.
        /// </summary>
        public bool CrossFade(string animation, float fadeLength) => Play(animation);
        public void Stop() => corrente = null;

        public bool IsPlaying(string name)
        {
            if (corrente != name) return false;
            AnimationClip c = GetClip(name) ?? clip;
            return c && (c.wrapMode == WrapMode.Loop || c.wrapMode == WrapMode.PingPong || Time.tempo - inizio < c.length);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing here ever clears isPlaying, so it stays true after Play; in Unity a system that
        /// does not loop stops playing once its particles have died.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    /// <summary>ReadPixels reads the stand-in's blank (black) screen; EncodeToPNG writes a real PNG.</summary>
    public class Texture2D : Texture
    {
        readonly byte[] pixel;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// textureFormat and mipChain are ignored: every texture keeps three bytes a pixel, so an
        /// RGBA32 texture has no alpha channel here, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixel = new byte[width * height * 3];
        }

        /// <summary>
        /// source.x and source.y are never read; only the rect's size and the destination position
        /// decide which pixels are cleared, while Unity reads from the source rect's position.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                Array.Clear(pixel, ((destY + y) * width + destX) * 3, Math.Min((int)source.width, width - destX) * 3);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var righe = new MemoryStream();
            using (var zlib = new ZLibStream(righe, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixel, y * width * 3, width * 3);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var intestazione = new byte[13];
            ScriviIntero(intestazione, 0, width);
            ScriviIntero(intestazione, 4, height);
            intestazione[8] = 8;
            intestazione[9] = 2;
            Blocco(png, "IHDR", intestazione);
            Blocco(png, "IDAT", righe.ToArray());
            Blocco(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void ScriviIntero(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Blocco(Stream png, string tipo, byte[] dati)
        {
            var b = new byte[12 + dati.Length];
            ScriviIntero(b, 0, dati.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)tipo[i];
            dati.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + dati.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            ScriviIntero(b, 8 + dati.Length, (int)~crc);
            png.Write(b);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// texture, rect and pivot are all dropped: the sprite keeps no image, size or pivot, while
        /// Unity's sprite is built from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public sealed class Shader : Object
    {
        /// <summary>The game's shaders are assets, not scripts: a named placeholder stands in.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> numeri = new Dictionary<string, float>();
        public Material(Shader shader) { name = shader ? shader.name : ""; }
        public void SetFloat(string name, float value) => numeri[name] = value;
        public float GetFloat(string name) => numeri.TryGetValue(name, out float v) ? v : 0f;
    }

    /// <summary>The stand-in renderer draws nothing; a blit records what it was given.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Motore.UltimoBlit = (source as RenderTexture, dest, null);
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Motore.UltimoBlit = (source as RenderTexture, dest, mat);
    }

    /// <summary>Orthographic: screen points map onto the camera's view rectangle.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Motore.Oggetti)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        /// <summary>
        /// orthographic is never read: every camera maps as orthographic here, where Unity projects
        /// a perspective camera through its frustum.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            float aspetto = (float)Screen.width / Screen.height;
            var locale = new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspetto, (v.y - 0.5f) * 2f * orthographicSize, position.z);
            return transform.position + transform.rotation * locale;
        }

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), transform.forward);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 CentroMondo => transform.TransformPoint(center);

        internal float RaggioMondo
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        /// <summary>The first enabled circle on those layers that holds the point (x and y only).</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            // Only CircleCollider2D is tested, and with no offset; Unity's OverlapPoint also finds
            // the other 2D collider shapes.
            foreach (CircleCollider2D cerchio in Physics.Componenti<CircleCollider2D>(layerMask))
            {
                Vector3 s = cerchio.transform.lossyScale;
                if (cerchio.enabled && Vector3.Distance((Vector2)cerchio.transform.position, point) <= cerchio.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y))) return cerchio;
            }
            return null;
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;

        /// <summary>The live components of that type on active objects in those layers.</summary>
        internal static IEnumerable<T> Componenti<T>(int layerMask) where T : Component
        {
            foreach (GameObject go in Motore.Oggetti)
                if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    foreach (Component c in go.componenti)
                        if (c is T t && !t.distrutto) yield return t;
        }

        static IEnumerable<SphereCollider> Attivi(int layerMask)
        {
            foreach (SphereCollider s in Componenti<SphereCollider>(layerMask))
                if (s.enabled) yield return s;
        }

        /// <summary>Entries past the returned count are left as they were, as in Unity.</summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            int n = 0;
            foreach (SphereCollider s in Attivi(layerMask))
                if (n < results.Length && Vector3.Distance(s.CentroMondo, position) <= s.RaggioMondo + radius) results[n++] = s;
            return n;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float migliore = float.MaxValue;
            foreach (SphereCollider s in Attivi(layerMask))
            {
                Vector3 oc = ray.origin - s.CentroMondo;
                float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - s.RaggioMondo * s.RaggioMondo;
                float disc = b * b - c;
                if (c <= 0 || disc < 0) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0 || t > maxDistance || t >= migliore) continue;
                migliore = t;
                hitInfo = new RaycastHit { collider = s, point = ray.origin + ray.direction * t };
            }
            return migliore < float.MaxValue;
        }
    }
}

// Part of the Player stand-in (the host that Unity would be): helpers that build scene objects in
// code, and the placeholder assets (blank sprites, silent clips) the scenes share.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Fabbrica
{
    public const int LivelloRe = 8, LivelloCibo = 9;

    static readonly Dictionary<string, Sprite> sprite = new Dictionary<string, Sprite>();
    static readonly Dictionary<string, AudioClip> suoni = new Dictionary<string, AudioClip>();
    static QuestScriptableObject[] quest;

    public static GameObject Crea(string nome, Transform genitore = null, Vector3 posizione = default, bool attivo = true)
    {
        var go = new GameObject(nome);
        if (genitore) go.transform.SetParent(genitore, false);
        go.transform.localPosition = posizione;
        go.SetActive(attivo);
        return go;
    }

    public static GameObject CreaUI(string nome, Transform genitore, Vector2 posizione, Vector2 dimensione, bool attivo = true)
    {
        GameObject go = Crea(nome, genitore, default, attivo);
        var rect = go.AddComponent<RectTransform>();
        rect.anchoredPosition = posizione;
        rect.sizeDelta = dimensione;
        return go;
    }

    public static Camera Telecamera(Vector3 posizione, float inclinazione, float dimensione)
    {
        GameObject go = Crea("Main Camera", null, posizione);
        go.tag = "MainCamera";
        go.transform.localEulerAngles = new Vector3(inclinazione, 0, 0);
        var cam = go.AddComponent<Camera>();
        cam.orthographicSize = dimensione;
        return cam;
    }

    public static Text Testo(string nome, Transform genitore, Vector2 posizione, string testo, string chiave = null)
    {
        var t = CreaUI(nome, genitore, posizione, new Vector2(800, 100)).AddComponent<Text>();
        t.text = testo;
        if (chiave != null) t.gameObject.AddComponent<Traduzione>().nomeStringa = chiave;
        return t;
    }

    public static Traduzione_UI Tradotto(Component testo, string eng, string ita)
    {
        var t = testo.gameObject.AddComponent<Traduzione_UI>();
        t.ENG = eng;
        t.ITA = ita;
        return t;
    }

    public static TextMesh Scritta(string nome, Transform genitore, Vector3 posizione, string testo)
    {
        var t = Crea(nome, genitore, posizione).AddComponent<TextMesh>();
        t.text = testo;
        return t;
    }

    /// <summary>A button as the game's prefab has it: Background image, Foreground label, press feedback and a click sound.</summary>
    public static Bottone Pulsante(string nome, Transform genitore, Vector2 posizione, string etichetta, UnityAction azione, string chiave = null)
    {
        GameObject go = CreaUI(nome, genitore, posizione, new Vector2(400, 120));
        go.AddComponent<NonDrawingImage>();
        var sfondo = CreaUI("Background", go.transform, Vector2.zero, new Vector2(400, 120));
        sfondo.AddComponent<Image>().sprite = Immagine("Pulsante");
        var b = go.AddComponent<Bottone>();
        b.background = sfondo;
        b.foreground = Testo("Foreground", go.transform, Vector2.zero, etichetta, chiave).gameObject;
        b.scala = b.scalaBackground = b.scalaBackgroundPointerDown = b.scalaBackgroundPointerUp = b.scalaBackgroundPointerExit = true;
        b.scalaBackgroundFinalePointerDown = Vector3.one * 0.9f;
        b.suono = true;
        b.suonoPointerDown = Suono("Click", 0.1f);
        if (azione != null) b.callbackTap.AddListener(azione);
        return b;
    }

    public static SpriteRenderer Figura(string nome, Transform genitore, Vector3 posizione, bool attivo = true)
    {
        var r = Crea(nome, genitore, posizione, attivo).AddComponent<SpriteRenderer>();
        r.sprite = Immagine(nome);
        return r;
    }

    /// <summary>Blank placeholder art, one per name.</summary>
    public static Sprite Immagine(string nome)
    {
        if (!sprite.TryGetValue(nome, out Sprite s))
        {
            s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = nome;
            sprite[nome] = s;
        }
        return s;
    }

    /// <summary>A silent placeholder clip of that length.</summary>
    public static AudioClip Suono(string nome, float secondi)
    {
        if (!suoni.TryGetValue(nome, out AudioClip c)) suoni[nome] = c = AudioClip.Create(nome, (int)(secondi * 44100), 1, 44100, false);
        return c;
    }

    public static AudioSource Altoparlante(GameObject go, AudioClip clip)
    {
        var a = go.AddComponent<AudioSource>();
        a.playOnAwake = false;
        a.clip = clip;
        return a;
    }

    public static AnimationClip Animazione(string nome, float durata, WrapMode modo = WrapMode.Once) =>
        new AnimationClip { name = nome, length = durata, wrapMode = modo };

    public static Animation Animatore(GameObject go, params AnimationClip[] clip)
    {
        var a = go.AddComponent<Animation>();
        a.clip = clip[0];
        foreach (AnimationClip c in clip) a.AddClip(c, c.name);
        return a;
    }

    /// <summary>A straight line from (0, da) to (1, a).</summary>
    public static AnimationCurve Rampa(float da, float a) => new AnimationCurve(new Keyframe(0, da, 0, a - da), new Keyframe(1, a, a - da, 0));

    /// <summary>Up to 1 at half time and back to 0, repeating.</summary>
    public static AnimationCurve Impulso() =>
        new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)) { preWrapMode = WrapMode.Loop, postWrapMode = WrapMode.Loop };

    /// <summary>The curve a decoration gets from its Reset in the editor: PingPong at both ends.</summary>
    public static AnimationCurve AvantiIndietro(AnimationCurve curva)
    {
        curva.preWrapMode = curva.postWrapMode = WrapMode.PingPong;
        return curva;
    }

    /// <summary>The bat assets: ids 0..3, each unlocked by a higher global score.</summary>
    public static QuestScriptableObject[] Quest()
    {
        if (quest != null) return quest;
        string[] ita = { "Mestolo", "Baguette", "Pesce spada", "Martello d'oro" };
        string[] eng = { "Ladle", "Baguette", "Swordfish", "Golden hammer" };
        int[] soglie = { 0, 50, 150, 400 };
        quest = new QuestScriptableObject[4];
        for (int i = 0; i < 4; i++)
        {
            var q = ScriptableObject.CreateInstance<QuestScriptableObject>();
            q.name = "Mazza" + i;
            q.id = i;
            q.nomeITA = ita[i];
            q.nomeENG = eng[i];
            q.condizioniVittoria.punteggioDaSuperare = soglie[i];
            q.mazza = Immagine("Mazza" + i);
            quest[i] = q;
        }
        return quest;
    }
}

// Stand-in for the LeanTween plug-in (not served by any registry), written from the game's calls:
// tweens run on a hidden updater object that survives scene loads, start from the current value
// after their delay, end exactly on their target and then call their completion.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    public int id;
    internal GameObject bersaglio;
    internal float durata, ritardo, trascorso;
    internal bool ignoraTimeScale, cancellato;
    internal Func<Action<float>> prepara;
    internal Action<float> applica;
    internal Func<float, float> facilita = t => t;
    internal Action completamento;

    public LTDescr setEase(AnimationCurve curve) { facilita = curve.Evaluate; return this; }

    public LTDescr setEaseOutElastic()
    {
        facilita = t => t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
        return this;
    }

    public LTDescr setEaseInBack()
    {
        facilita = t => t * t * (2.70158f * t - 1.70158f);
        return this;
    }

    public LTDescr setDelay(float delay) { ritardo = delay; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoraTimeScale = useUnScaledTime; return this; }
    public LTDescr setOnComplete(Action onComplete) { completamento = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam) { completamento = () => onComplete(onCompleteParam); return this; }

    /// <summary>False once the tween has ended or its object is gone.</summary>
    internal bool Avanza()
    {
        if (cancellato || !bersaglio) return false;
        trascorso += ignoraTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (trascorso < ritardo) return true;
        applica ??= prepara();
        float rapporto = durata > 0f ? (trascorso - ritardo) / durata : 1f;
        if (rapporto < 1f)
        {
            applica(facilita(rapporto));
            return true;
        }
        applica(1f);
        cancellato = true;
        completamento?.Invoke();
        return false;
    }
}

public class LeanTween
{
    static AggiornatoreTween aggiornatore;
    static int ultimoId;

    static AggiornatoreTween Aggiornatore
    {
        get
        {
            if (!aggiornatore)
            {
                var go = new GameObject("~LeanTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                aggiornatore = go.AddComponent<AggiornatoreTween>();
            }
            return aggiornatore;
        }
    }

    /// <summary>
    /// Here init only makes sure the updater object exists. LeanTween's init also sets how many
    /// tweens may run at once, but this stub has no such limit and Nuovo adds every new tween to
    /// the list.
    /// </summary>
    public static void init() => _ = Aggiornatore;

    static LTDescr Nuovo(GameObject go, float tempo, Func<Action<float>> prepara)
    {
        var tween = new LTDescr { id = ++ultimoId, bersaglio = go, durata = tempo, prepara = prepara };
        Aggiornatore.tween.Add(tween);
        return tween;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Nuovo(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        Vector3 da = t.localScale;
        return k => t.localScale = Vector3.LerpUnclamped(da, to, k);
    });

    public static LTDescr scaleX(GameObject gameObject, float to, float time) => Nuovo(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        float da = t.localScale.x;
        return k => t.localScale = new Vector3(da + (to - da) * k, t.localScale.y, t.localScale.z);
    });

    public static LTDescr scaleY(GameObject gameObject, float to, float time) => Nuovo(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        float da = t.localScale.y;
        return k => t.localScale = new Vector3(t.localScale.x, da + (to - da) * k, t.localScale.z);
    });

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) => Nuovo(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        Vector3 da = t.position;
        return k => t.position = Vector3.LerpUnclamped(da, to, k);
    });

    /// <summary>Follows the target transform while it moves.</summary>
    public static LTDescr move(GameObject gameObject, Transform to, float time) => Nuovo(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        Vector3 da = t.position;
        return k => t.position = Vector3.LerpUnclamped(da, to.position, k);
    });

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) => Nuovo(rectTrans.gameObject, time, () =>
    {
        Vector2 da = rectTrans.anchoredPosition;
        return k => rectTrans.anchoredPosition = Vector3.LerpUnclamped(da, to, k);
    });

    public static LTDescr moveY(GameObject gameObject, float to, float time) => Nuovo(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        float da = t.position.y;
        return k => t.position = new Vector3(t.position.x, da + (to - da) * k, t.position.z);
    });

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => Nuovo(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        float da = t.localPosition.y;
        return k => t.localPosition = new Vector3(t.localPosition.x, da + (to - da) * k, t.localPosition.z);
    });

    /// <summary>Turns the RectTransform by that many degrees about its z axis.</summary>
    public static LTDescr rotate(RectTransform rectTrans, float to, float time) => Nuovo(rectTrans.gameObject, time, () =>
    {
        Quaternion da = rectTrans.localRotation;
        return k => rectTrans.localRotation = da * Quaternion.Euler(0f, 0f, to * k);
    });

    /// <summary>Each local angle takes the short way round to its target.</summary>
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) => Nuovo(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        Vector3 da = t.localEulerAngles;
        Vector3 delta = new Vector3(Differenza(da.x, to.x), Differenza(da.y, to.y), Differenza(da.z, to.z));
        return k => t.localEulerAngles = da + delta * k;
    });

    static float Differenza(float da, float a)
    {
        float d = (a - da) % 360f;
        return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time) => Nuovo(rectTrans.gameObject, time, () =>
    {
        Image img = rectTrans.GetComponent<Image>();
        float da = img.color.a;
        return k => img.color = new Color(img.color.r, img.color.g, img.color.b, da + (to - da) * k);
    });

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) => Nuovo(canvasGroup.gameObject, time, () =>
    {
        float da = canvasGroup.alpha;
        return k => canvasGroup.alpha = da + (to - da) * k;
    });

    public static LTDescr color(RectTransform rectTrans, Color to, float time) => Nuovo(rectTrans.gameObject, time, () =>
    {
        Image img = rectTrans.GetComponent<Image>();
        Color da = img.color;
        return k => img.color = Color.LerpUnclamped(da, to, k);
    });

    public static LTDescr colorText(RectTransform rectTrans, Color to, float time) => Nuovo(rectTrans.gameObject, time, () =>
    {
        Text testo = rectTrans.GetComponent<Text>();
        Color da = testo.color;
        return k => testo.color = Color.LerpUnclamped(da, to, k);
    });

    /// <summary>A cancelled tween stops where it is and calls nothing.</summary>
    public static void cancel(GameObject gameObject)
    {
        if (aggiornatore)
            foreach (LTDescr t in aggiornatore.tween)
                if (t.bersaglio == gameObject) t.cancellato = true;
    }

    public static void cancel(int uniqueId)
    {
        if (aggiornatore)
            foreach (LTDescr t in aggiornatore.tween)
                if (t.id == uniqueId) t.cancellato = true;
    }

    public static bool isTweening(GameObject gameObject) =>
        aggiornatore && aggiornatore.tween.Exists(t => !t.cancellato && t.bersaglio == gameObject);
}

/// <summary>The hidden object that advances every tween once a frame.</summary>
public class AggiornatoreTween : MonoBehaviour
{
    internal readonly List<LTDescr> tween = new List<LTDescr>();

    void Update()
    {
        foreach (LTDescr t in tween.ToArray())
            if (!t.Avanza()) tween.Remove(t);
    }
}

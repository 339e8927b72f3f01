/*
 * Plays configurable entry and exit animations on a UI element with LeanTween. Each of four
 * channels (scale, opacity, anchored movement and Z rotation) has its own curve, delay and
 * duration. OnEnable records the element's rotation, anchored position, scale and opacity as the
 * rest pose. Appari jumps to offset start values and tweens back toward that pose, while Scompari
 * tweens away from it. Both compute the sequence length with CalcolaTempoAnimazione and schedule
 * their callbacks through Invoker after it; Scompari can then call Disattiva, which restores the
 * rest pose and deactivates the object.
 */
using UnityEngine;
using UnityEngine.Events; 
using UnityEngine.UI;

public class TransizioniUI : MonoBehaviour
{
    public bool onStart = true;
    /// <summary>
    /// Runs Appari from OnEnable, so the entry plays every time the object is activated.
    /// </summary>
    public bool onEnable = false;
    /// <summary>
    /// Read only by the Scompari context-menu test; calls from code pass their own flag to
    /// Scompari.
    /// </summary>
    public bool disattivaAllUscita = true;
    public bool animazioneInEntrata = true;
    public bool animazioneInUscita = true;

    [Header("SCALA apparizione")]
    public bool scalaAppari = false;
    /// <summary>
    /// The scale set just before the entry, which then grows back to the recorded scale. Zero makes
    /// the element pop in; the default of one shows no change.
    /// </summary>
    public Vector3 scalaInizialeAppari = Vector3.one;
    public AnimationCurve easingScalaAppari = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float delayScalaAppari = 0.01f;
    public float tempoScalaAppari = 0.5f;

    [Header("OPACITA apparizione"), Space(15)]
    public bool opacitaAppari = false;
    [Range(0f, 1f)]
    public float opacitaInizialeAppari = 1f;
    public AnimationCurve easingOpacitaAppari = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float delayOpacitaAppari = 0.01f;
    public float tempoOpacitaAppari = 0.5f;

    [Header("MOVIMENTO apparizione"), Space(15)]
    public bool movimentoAppari = false;
    /// <summary>
    /// The entry starts at the rest position minus this vector: with rest (0, 0) and (0, 50) it
    /// starts at (0, -50) and slides to (0, 0).
    /// </summary>
    public Vector2 vettoreMovimentoAppari = Vector2.zero;
    public AnimationCurve easingMovimentoAppari = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float delayMovimentoAppari = 0.01f;
    public float tempoMovimentoAppari = 0.5f;
    
    [Header("ROTAZIONE apparizione"), Space(15)]
    public bool rotazioneAppari = false;
    /// <summary>
    /// The entry sets Z to minus this angle, then tweens the Z rotation with this value as its
    /// target.
    /// </summary>
    public float gradiRotazioneAppari; 
    public AnimationCurve easingRotazioneAppari = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float delayRotazioneAppari = 0.01f;
    public float tempoRotazioneAppari = 0.5f;

    [Header("SCALA scomparsa"), Space(35)]
    public bool scalaScompari = false;
    /// <summary>
    /// Target scale for the exit; the default of one leaves the scale unchanged.
    /// </summary>
    public Vector3 scalaFinaleScompari = Vector3.one;
    public AnimationCurve easingScalaScompari = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float delayScalaScompari = 0.01f;
    public float tempoScalaScompari = 0.5f;

    [Header("OPACITA scomparsa"), Space(15)]
    public bool opacitaScompari = false;
    [Range(0f, 1f)]
    public float opacitaFinaleScompari = 1f;
    public AnimationCurve easingOpacitaScompari = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float delayOpacitaScompari = 0.01f;
    public float tempoOpacitaScompari = 0.5f;

    [Header("MOVIMENTO scomparsa"), Space(15)]
    public bool movimentoScompari = false;
    /// <summary>
    /// The exit moves to the recorded rest position plus this vector, whatever the current position
    /// is.
    /// </summary>
    public Vector2 vettoreMovimentoScompari = Vector2.zero;
    public AnimationCurve easingMovimentoScompari = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float delayMovimentoScompari = 0.01f;
    public float tempoMovimentoScompari = 0.5f;

    [Header("ROTAZIONE scomparsa"), Space(15)]
    public bool rotazioneScompari = false;
    public float gradiRotazioneScompari;
    public AnimationCurve easingRotazioneScompari = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float delayRotazioneScompari = 0.01f;
    public float tempoRotazioneScompari = 0.5f;

    [Space(35)]
    public UnityEvent callbackAppari;
    public UnityEvent callbackScompari;

    private enum TipoAnimazione { apparizione, scomparsa };

    private Transform trans;
    
    /// <summary>
    /// Rest pose, captured again by PrendiReference on each OnEnable. Appari tweens back to it and
    /// Resetta restores it.
    /// </summary>
    private Vector2 posizioneIniziale;
    private Quaternion rotazioneIniziale;
    private Vector3 scalaIniziale;
    private float opacitaIniziale = 1f;

    private RectTransform rect;

    /// <summary>
    /// Filled by CalcolaTempoAnimazione just before each sequence. Used as the delay for the
    /// callbacks and for deactivation.
    /// </summary>
    private float tempoTotaleApparizione;
    private float tempoTotaleScomparsa;

    void Start()
    {
        if(onStart)
            Appari();
    }

    void Resetta()
    {
        // Cancels this object's tweens first, so none of them writes over the restored values on a
        // later frame.
        if(gameObject)
            LeanTween.cancel(gameObject);

        trans.rotation = rotazioneIniziale;
        rect.anchoredPosition = posizioneIniziale;
        trans.localScale = scalaIniziale;
        // Opacity goes to the Image when there is one, otherwise to the CanvasGroup, the same
        // order PrendiReference reads it in.
        if(GetComponent<Image>())
            GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b,   opacitaIniziale);
        else if(GetComponent<CanvasGroup>())
            GetComponent<CanvasGroup>().alpha = opacitaIniziale;
    }
    

    void OnEnable()
    {
        // Recaptures the rest pose on every activation, so the pose at activation time becomes the
        // reference for the next entry and exit.
        PrendiReference();

        if(onEnable)
            Appari();
    }

    void PrendiReference()
    {
        trans = GetComponent<Transform>();

        rotazioneIniziale = trans.rotation;

        rect = GetComponent<RectTransform>();
        posizioneIniziale = rect.anchoredPosition;
        scalaIniziale = trans.localScale;
        // An Image takes priority over a CanvasGroup; with neither, opacitaIniziale keeps its last
        // value.
        if(GetComponent<Image>())
            opacitaIniziale = GetComponent<Image>().color.a;
        else if(GetComponent<CanvasGroup>())
            opacitaIniziale = GetComponent<CanvasGroup>().alpha;
    }

    [ContextMenu("Appari")]
    public void TestaAppari()
    {
        if(Application.isPlaying)
            Appari();
        else Debug.LogWarning("Vai in PlayMode!");
    }

    [ContextMenu("Scompari")]
    public void TestaScompari()
    {
        if(Application.isPlaying)
            Scompari(disattivaAllUscita);
        else Debug.LogWarning("Vai in PlayMode!");
    }


    /// <summary>
    /// The total is the largest delay plus the longest duration among the enabled channels.
    /// Example: scale (delay 0.01, time 0.5) and movement (delay 0.2, time 0.3) give 0.2 + 0.5 =
    /// 0.7 s, which is never earlier than the last tween ends (0.51 s). With no channel enabled the
    /// total is 0.
    /// </summary>
    void CalcolaTempoAnimazione(TipoAnimazione tipo) {
        float delayMassimo = 0f;
        float tempoMassimo = 0f;

        if(tipo == TipoAnimazione.apparizione) {
            if(scalaAppari && delayScalaAppari > delayMassimo) delayMassimo = delayScalaAppari;
            if(opacitaAppari && delayOpacitaAppari > delayMassimo) delayMassimo = delayOpacitaAppari;
            if(movimentoAppari && delayMovimentoAppari > delayMassimo) delayMassimo = delayMovimentoAppari;
            if(rotazioneAppari && delayRotazioneAppari > delayMassimo) delayMassimo = delayRotazioneAppari;

            if(scalaAppari && tempoScalaAppari > tempoMassimo) tempoMassimo = tempoScalaAppari;
            if(opacitaAppari && tempoOpacitaAppari > tempoMassimo) tempoMassimo = tempoOpacitaAppari;
            if(movimentoAppari && tempoMovimentoAppari > tempoMassimo) tempoMassimo = tempoMovimentoAppari;
            if(rotazioneAppari && tempoRotazioneAppari > tempoMassimo) tempoMassimo = tempoRotazioneAppari;

            tempoTotaleApparizione = delayMassimo + tempoMassimo;
        } else if(tipo == TipoAnimazione.scomparsa) {
            if(scalaScompari && delayScalaScompari > delayMassimo) delayMassimo = delayScalaScompari;
            if(opacitaScompari && delayOpacitaScompari > delayMassimo) delayMassimo = delayOpacitaScompari;
            if(movimentoScompari && delayMovimentoScompari > delayMassimo) delayMassimo = delayMovimentoScompari;
            if(rotazioneScompari && delayRotazioneScompari > delayMassimo) delayMassimo = delayRotazioneScompari;

            if(scalaScompari && tempoScalaScompari > tempoMassimo) tempoMassimo = tempoScalaScompari;
            if(opacitaScompari && tempoOpacitaScompari > tempoMassimo) tempoMassimo = tempoOpacitaScompari;
            if(movimentoScompari && tempoMovimentoScompari > tempoMassimo) tempoMassimo = tempoMovimentoScompari;
            if(rotazioneScompari && tempoRotazioneScompari > tempoMassimo) tempoMassimo = tempoRotazioneScompari;

            tempoTotaleScomparsa = delayMassimo + tempoMassimo;
        }
    }


    //ui element entra
    public void Appari()
    {
        if(!animazioneInEntrata)
            return;

        // Any running tween on this object, entry or exit, turns the call into a no-op.
        if(LeanTween.isTweening(gameObject)) {
            return;
        }

        if(!gameObject.activeSelf)
        {
            // Activating runs OnEnable right away, which recaptures the rest pose before any start
            // values below are applied.
            gameObject.SetActive(true);
            // With onEnable set, that OnEnable has already run this entry, so it must not run twice.
            if(onEnable && gameObject.activeInHierarchy)
                return;
        }

        CalcolaTempoAnimazione(TipoAnimazione.apparizione);

        if (scalaAppari) {
            // Jumps to the start scale at once; the growth back to the recorded scale begins after
            // the delay.
            trans.localScale = scalaInizialeAppari;
            LeanTween.scale(gameObject, scalaIniziale, tempoScalaAppari).setEase(easingScalaAppari).setDelay(delayScalaAppari).setIgnoreTimeScale(true);
        }
        if (opacitaAppari) {
            // With an Image the alpha is tweened through the RectTransform; otherwise a
            // CanvasGroup fades. Both go to full opacity.
            if(GetComponent<Image>())
            {
                Image img = GetComponent<Image>();
                img.color = new Color(img.color.r, img.color.g, img.color.b, opacitaInizialeAppari);
                LeanTween.alpha(GetComponent<RectTransform>(), 1f, tempoOpacitaAppari).setEase(easingOpacitaAppari).setDelay(delayOpacitaAppari).setIgnoreTimeScale(true);
            } else if(GetComponent<CanvasGroup>())
            {
                CanvasGroup cg = GetComponent<CanvasGroup>();
                cg.alpha = opacitaInizialeAppari;
                LeanTween.alphaCanvas(cg, 1f, tempoOpacitaAppari).setEase(easingOpacitaAppari).setDelay(delayOpacitaAppari).setIgnoreTimeScale(true);
            }
        }
        if (movimentoAppari) {
            rect.anchoredPosition = posizioneIniziale - vettoreMovimentoAppari;
            LeanTween.move(rect, posizioneIniziale, tempoMovimentoAppari).setEase(easingMovimentoAppari).setDelay(delayMovimentoAppari).setIgnoreTimeScale(true);
        }
        if (rotazioneAppari) {
            // Keeps the X and Y angles and sets only Z, to minus the configured degrees.
            trans.eulerAngles = new Vector3(trans.eulerAngles.x,trans.eulerAngles.y,-gradiRotazioneAppari);
            LeanTween.rotate(GetComponent<RectTransform>(), gradiRotazioneAppari, tempoRotazioneAppari).setEase(easingRotazioneAppari).setDelay(delayRotazioneAppari).setIgnoreTimeScale(true);
        }

        if(callbackAppari != null)
            Invoker.InvokeDelayed(CallbakAppari, tempoTotaleApparizione);
    }

    //ui element esce
    public void Scompari(bool disableOnEnd = true)
    {
        // There is no isTweening check here, so an exit can start while an entry tween is still
        // running.
        if(!animazioneInUscita)
            return;

        CalcolaTempoAnimazione(TipoAnimazione.scomparsa);

        if (scalaScompari) {
            // Unlike Appari, no start value is set: each exit tween starts from the current state.
            LeanTween.scale(gameObject, scalaFinaleScompari, tempoScalaScompari).setEase(easingScalaScompari).setDelay(delayScalaScompari).setIgnoreTimeScale(true);
        }
        if (opacitaScompari) {
            if(GetComponent<Image>())
                LeanTween.alpha(GetComponent<RectTransform>(), opacitaFinaleScompari, tempoOpacitaScompari).setEase(easingOpacitaScompari).setDelay(delayOpacitaScompari).setIgnoreTimeScale(true);
            else if(GetComponent<CanvasGroup>()) {
                CanvasGroup cg = GetComponent<CanvasGroup>();
                LeanTween.alphaCanvas(cg, opacitaFinaleScompari, tempoOpacitaScompari).setEase(easingOpacitaScompari).setDelay(delayOpacitaScompari).setIgnoreTimeScale(true);
            }
        }
        if (movimentoScompari) {
            // The target is offset from the recorded rest position, not from where the element is
            // now.
            LeanTween.move(GetComponent<RectTransform>(), posizioneIniziale + vettoreMovimentoScompari, tempoMovimentoScompari).setEase(easingMovimentoScompari).setDelay(delayMovimentoScompari).setIgnoreTimeScale(true);
        }
        if (rotazioneScompari) {
            LeanTween.rotate(GetComponent<RectTransform>(), gradiRotazioneScompari, tempoRotazioneScompari).setEase(easingRotazioneScompari).setDelay(delayRotazioneScompari).setIgnoreTimeScale(true);
        }

        if(callbackScompari != null)
            Invoker.InvokeDelayed(CallbakScompari, tempoTotaleScomparsa);
        // Deactivation uses the same delay as the exit callback. Disattiva then restores the rest
        // pose before hiding the object.
        if(disableOnEnd)
            Invoker.InvokeDelayed(Disattiva, tempoTotaleScomparsa);
    }



    /// <summary>
    /// Parameterless wrappers passed to Invoker.InvokeDelayed; each one fires its serialized event.
    /// </summary>
    void CallbakAppari()
    {
        callbackAppari.Invoke();
    }

    void CallbakScompari()
    {
        callbackScompari.Invoke();
    }

    public void Disattiva()
    {
        // Restores the rest pose before hiding, so the object is inactive in its original state.
        Resetta();
        gameObject.SetActive(false);
    }

    public void TESSST()
    {
        Debug.Log("sakdjk");
    }
}

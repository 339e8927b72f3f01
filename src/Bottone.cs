/*
 * A UI button component that turns pointer events into optional visual feedback, sounds and
 * UnityEvents on two child objects, a background and a foreground. The pointer handlers track an
 * active press in premuto and route it to one of three effect sets: press, release or cancel. Each
 * set can tween scale, rotation, position and color, and can play a sprite frame sequence on the
 * background Image. Update uses unscaled time to detect long presses, to end the post-release
 * cooldown, and to release presses that began from outside. Reset and Awake must run before any
 * pointer event, since they resolve the children and record the colors and anchored positions that
 * every return tween goes back to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent (typeof (NonDrawingImage))]
public class Bottone : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
	/// <summary>
	/// Initial enabled state, applied through SetAttivo in Start. Update counts the cooldown only
	/// while this is true.
	/// </summary>
	public bool attivo = true;
	/// <summary>
	/// When set, a hold longer than sogliaLongPress fires the long-press path instead of the tap
	/// path.
	/// </summary>
	public bool canLongPress;
	/// <summary>
	/// When set, dragging onto the button with the left mouse button held starts a press. A
	/// left-button release anywhere then ends that press through Update, even off the button.
	/// </summary>
	public bool canPressFromOutside;
	public bool inputRipetuto;
	/// <summary>
	/// Controlla se il pulsante può ricevere input nuovamente dopo essere stato premuto. In questo modo il doppio click viene evitato
	/// </summary>
	[Tooltip("Tempo prima che il pulsante sia di nuovo utilizzabile")]
	public float sogliaIsInteractable;
	/// <summary>
	/// This is cleared after a release when sogliaIsInteractable is above zero, and set again by
	/// Update once the delay has passed, counted only while the button is enabled.
	/// </summary>
	bool isInteractable = true;
	/// <summary>
	/// Seconds of unscaled time. Update fires the long press once timerPremuto is strictly greater
	/// than this value, and OnPointerUp treats a release below it as a tap. With 0.5, a release at
	/// 0.3 s is a tap, and a hold still active when Update sees 0.52 s is a long press.
	/// </summary>
	public float sogliaLongPress = 0.5f;
	[Range(0f,1000f)]public float vibrazione;
	
	/// <summary>
	/// When set, SetAttivo swaps the images or text to the two disabled colors below, and later
	/// back to the colors captured in Reset.
	/// </summary>
	public bool cambiaColoreSeDisattivato;
	/// <summary>
	/// Color captured from the background Image in Reset. Release and exit color tweens return to
	/// it, and so does SetAttivo(true).
	/// </summary>
	Color coloreBackground;
	/// <summary>
	/// Captured from the foreground Image, or from its Text when it has no Image. It serves the
	/// same restore role as coloreBackground.
	/// </summary>
	Color coloreForeground;
	public Color coloreBackgroundDisattivato = Color.white;
	public Color coloreForegroundDisattivato = Color.white;


	#region Animazioni Tween: Scala
	/// <summary>
	/// A scale tween runs only when this master flag, the layer flag (scalaBackground or
	/// scalaForeground) and the per-event flag are all true. The same three-level gate is used for
	/// rotation and movement.
	/// </summary>
	public bool scala;
	public bool scalaBackground;
	public bool scalaForeground;
	Vector3 scalaInizialeBackground;
	Vector3 scalaInizialeForeground;
	/// ================ PointerDown ================ ///
	[Header("SCALA Background PointerDown")]
	public bool scalaBackgroundPointerDown;
	/// <summary>
	/// Absolute target localScale, not a multiplier of the current scale.
	/// </summary>
	public Vector3 scalaBackgroundFinalePointerDown = Vector3.one;
	public AnimationCurve easingScalaBackgroundPointerDown = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoScalaBackgroundPointerDown = 0.1f;
	public float delayScalaBackgroundPointerDown;
	/// <summary>
	/// Id of the latest press scale tween on the background. Release and exit cancel it before
	/// starting their own tween. Only press tweens store their id here.
	/// </summary>
	int tweenScalaBackground = 0;
	/// ================ PointerUp ================ ///
	[Space(15f)][Header("SCALA Background PointerUp")]
	public bool scalaBackgroundPointerUp;
	/// <summary>
	/// Absolute localScale that a release tweens the background to. Keep it at one to return to the
	/// default size.
	/// </summary>
	public Vector3 scalaBackgroundFinalePointerUp = Vector3.one;
	public AnimationCurve easingScalaBackgroundPointerUp = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoScalaBackgroundPointerUp = 0.1f;
	public float delayScalaBackgroundPointerUp;
	/// ================ PointerExit ================ ///
	[Space(15f)][Header("SCALA Background PointerExit")]
	public bool scalaBackgroundPointerExit;
	/// <summary>
	/// Target scale used when a press is cancelled by the pointer leaving.
	/// </summary>
	public Vector3 scalaBackgroundFinalePointerExit = Vector3.one;
	public AnimationCurve easingScalaBackgroundPointerExit = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoScalaBackgroundPointerExit = 0.2f;
	public float delayScalaBackgroundPointerExit;
	/// ================ PointerDown ================ ///
	[Space(15f)][Header("SCALA Foreground PointerDown")]
	public bool scalaForegroundPointerDown;
	public Vector3 scalaForegroundFinalePointerDown = Vector3.one;
	public AnimationCurve easingScalaForegroundPointerDown = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoScalaForegroundPointerDown = 0.1f;
	public float delayScalaForegroundPointerDown;
	int tweenScalaForeground = 0;
	/// ================ PointerUp ================ ///
	[Space(15f)][Header("SCALA Foreground PointerUp")]
	public bool scalaForegroundPointerUp;
	public Vector3 scalaForegroundFinalePointerUp = Vector3.one;
	public AnimationCurve easingScalaForegroundPointerUp = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoScalaForegroundPointerUp = 0.1f;
	public float delayScalaForegroundPointerUp;
	/// ================ PointerExit ================ ///
	[Space(15f)][Header("SCALA Foreground PointerExit")]
	public bool scalaForegroundPointerExit;
	public Vector3 scalaForegroundFinalePointerExit = Vector3.one;
	public AnimationCurve easingScalaForegroundPointerExit = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoScalaForegroundPointerExit = 0.2f;
	public float delayScalaForegroundPointerExit;
	#endregion

	#region Animazioni Tween: Rotazione
	public bool rotazione;
	public bool rotazioneBackground;
	public bool rotazioneForeground;
	/// ================ PointerDown ================ ///
	[Space(35f)][Header("ROTAZIONE Background PointerDown")]
	public bool rotazioneBackgroundPointerDown;
	/// <summary>
	/// Absolute local Z angle in degrees reached on press. The release and exit paths rotate back
	/// to zero.
	/// </summary>
	public float gradiRotazioneBackgroundPointerDown;
	public AnimationCurve easingRotazioneBackgroundPointerDown = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoRotazioneBackgroundPointerDown = 0.1f;
	public float delayRotazioneBackgroundPointerDown;
	/// <summary>
	/// Id of the latest press rotation tween on the background, cancelled by the release and exit
	/// paths.
	/// </summary>
	int tweenRotazioneBackground = 0;
	/// ================ PointerUp ================ ///
	[Space(15f)][Header("ROTAZIONE Background PointerUp")]
	public bool rotazioneBackgroundPointerUp;
	public float gradiRotazioneBackgroundPointerUp;
	public AnimationCurve easingRotazioneBackgroundPointerUp = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoRotazioneBackgroundPointerUp = 0.1f;
	public float delayRotazioneBackgroundPointerUp;
	/// ================ PointerExit ================ ///
	[Space(15f)][Header("ROTAZIONE Background PointerExit")]
	public bool rotazioneBackgroundPointerExit;
	public float gradiRotazioneBackgroundPointerExit;
	public AnimationCurve easingRotazioneBackgroundPointerExit = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoRotazioneBackgroundPointerExit = 0.2f;
	public float delayRotazioneBackgroundPointerExit;
	/// ================ PointerDown ================ ///
	[Space(15f)][Header("ROTAZIONE Foreground PointerDown")]
	public bool rotazioneForegroundPointerDown;
	public float gradiRotazioneForegroundPointerDown;
	public AnimationCurve easingRotazioneForegroundPointerDown = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoRotazioneForegroundPointerDown = 0.1f;
	public float delayRotazioneForegroundPointerDown;
	int tweenRotazioneForeground = 0;
	/// ================ PointerUp ================ ///
	[Space(15f)][Header("ROTAZIONE Foreground PointerUp")]
	public bool rotazioneForegroundPointerUp;
	public float gradiRotazioneForegroundPointerUp;
	public AnimationCurve easingRotazioneForegroundPointerUp = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoRotazioneForegroundPointerUp = 0.1f;
	public float delayRotazioneForegroundPointerUp;
	/// ================ PointerExit ================ ///
	[Space(15f)][Header("ROTAZIONE Foreground PointerExit")]
	public bool rotazioneForegroundPointerExit;
	public float gradiRotazioneForegroundPointerExit;
	public AnimationCurve easingRotazioneForegroundPointerExit = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoRotazioneForegroundPointerExit = 0.2f;
	public float delayRotazioneForegroundPointerExit;
	#endregion

	#region Animazioni Tween: Muovi
	/// <summary>
	/// Master switch for the position tweens. It needs movimentoBackground or movimentoForeground
	/// and the per-event flag as well.
	/// </summary>
	public bool movimento;
	public bool movimentoBackground;
	public bool movimentoForeground;
	/// ================ PointerDown ================ ///
	[Space(35f)][Header("MOVIMENTO Background PointerDown")]
	public bool movimentoBackgroundPointerDown;
	/// <summary>
	/// Offset added to the anchored position recorded in Awake, so the result does not depend on
	/// where earlier tweens left the rect. For example, a start of (0,0) with (0,-10) moves the
	/// rect to (0,-10), and a release offset of zero brings it back to (0,0).
	/// </summary>
	public Vector2 vettoreMovimentoBackgroundPointerDown = Vector2.zero;
	public AnimationCurve easingMovimentoBackgroundPointerDown = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoMovimentoBackgroundPointerDown = 0.1f;
	public float delayMovimentoBackgroundPointerDown;
	int tweenMovimentoBackground = 0;
	/// ================ PointerUp ================ ///
	[Space(15f)][Header("MOVIMENTO Background PointerUp")]
	public bool movimentoBackgroundPointerUp;
	public Vector2 vettoreMovimentoBackgroundPointerUp = Vector2.zero;
	public AnimationCurve easingMovimentoBackgroundPointerUp = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoMovimentoBackgroundPointerUp = 0.1f;
	public float delayMovimentoBackgroundPointerUp;
	/// ================ PointerExit ================ ///
	[Space(15f)][Header("MOVIMENTO Background PointerExit")]
	public bool movimentoBackgroundPointerExit;
	public Vector2 vettoreMovimentoBackgroundPointerExit = Vector2.zero;
	public AnimationCurve easingMovimentoBackgroundPointerExit = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoMovimentoBackgroundPointerExit = 0.1f;
	public float delayMovimentoBackgroundPointerExit;
	/// ================ PointerDown ================ ///
	[Space(15f)][Header("MOVIMENTO Foreground PointerDown")]
	public bool movimentoForegroundPointerDown;
	public Vector2 vettoreMovimentoForegroundPointerDown = Vector2.zero;
	public AnimationCurve easingMovimentoForegroundPointerDown = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoMovimentoForegroundPointerDown = 0.1f;
	public float delayMovimentoForegroundPointerDown;
	int tweenMovimentoForeground = 0;
	/// ================ PointerUp ================ ///
	[Space(15f)][Header("MOVIMENTO Foreground PointerUp")]
	public bool movimentoForegroundPointerUp;
	public Vector2 vettoreMovimentoForegroundPointerUp = Vector2.zero;
	public AnimationCurve easingMovimentoForegroundPointerUp = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoMovimentoForegroundPointerUp = 0.1f;
	public float delayMovimentoForegroundPointerUp;
	/// ================ PointerExit ================ ///
	[Space(15f)][Header("MOVIMENTO Foreground PointerExit")]
	public bool movimentoForegroundPointerExit;
	public Vector2 vettoreMovimentoForegroundPointerExit = Vector2.zero;
	public AnimationCurve easingMovimentoForegroundPointerExit = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
	public float tempoMovimentoForegroundPointerExit = 0.2f;
	public float delayMovimentoForegroundPointerExit;
	#endregion

	#region Animazioni Tween: Colore
	/// <summary>
	/// Master switch for the color tweens. Press tweens to the transition colors, and release or
	/// exit tweens back to the captured colors. These tweens have no easing or delay settings.
	/// </summary>
	public bool colore;
	[Space(35f)][Header("COLORE BACKGROUND")]
	public bool cambiaColoreBackground;
	public Color coloreTransizioneBackground = Color.white;
	/// <summary>
	/// Duration used for both the press tween and the return tween.
	/// </summary>
	public float tempoTransizioneColoreBackground = 0.2f;
	int tweenColoreBackground = 0;
	[Space(15f)][Header("COLORE FOREGROUND")]
	public bool cambiaColoreForeground;
	public Color coloreTransizioneForeground = Color.white;
	public float tempoTransizioneColoreForeground = 0.2f;
	int tweenColoreForeground = 0;
	#endregion

	#region Sprite
	[Space(35f)][Header("SPRITE")]
	public bool sprite;
	/// <summary>
	/// These three flags are true while their matching sprite coroutine is still stepping frames,
	/// and CancellaAnimazioniSprite resets them.
	/// </summary>
	bool isPressing;
	bool isReleasing;
	bool isCancelling;
	/// <summary>
	/// Realtime seconds each frame is held, so a four-frame array at 0.05 lasts about 0.2 s. Frames
	/// are written to the background Image, which must exist when sprite is enabled.
	/// </summary>
	public float velocitaAnimazioneSprite;
	public Sprite[] spritePointerDown;
	public Sprite[] spritePointerUp;
	public Sprite[] spriteCancel;
	#endregion

	#region Suoni
	public bool suono;
	/// <summary>
	/// True from a press or a held entry until release, exit, long press or an outside release. It
	/// gates the tap and the cancel effects, and drives the timer in Update.
	/// </summary>
	bool premuto;
	/// <summary>
	/// Unscaled seconds since the current press began. OnPointerDown and OnPointerEnter reset it.
	/// </summary>
	float timerPremuto;
	/// <summary>
	/// Unscaled seconds into the cooldown. Update adds to it and resets it to zero once the
	/// cooldown ends.
	/// </summary>
	float timerIsInteractable;
	[Header("Suoni")]
	public AudioClip suonoPointerDown;
	public AudioClip suonoPointerUp;
	public AudioClip suonoPointerExit;
	public AudioClip suonoPointerLongPress;
	[Space(5f)]
	public float randomPitchPointerDown;
	public float randomPitchPointerUp;
	public float randomPitchPointerExit;
	public float randomPitchLongPress;
	#endregion

	#region Events
	[Space(15f)] 
	public UnityEvent callbackTap;
	/// <summary>
	/// Invoked after the release effects and the long-press sound once a hold passes
	/// sogliaLongPress.
	/// </summary>
	public UnityEvent callbackLongPress;
	#endregion

	[Header("Oggetti")]
	public GameObject background;
	public GameObject foreground;
	/// <summary>
	/// At most one of foregroundImage and foregroundText is set, because Reset looks for a Text
	/// only when no Image is found.
	/// </summary>
	private Image backgroundImage;
	private Image foregroundImage;
	private RectTransform backgroundRect;
	private RectTransform foregroundRect;
	private Text foregroundText;

	/// <summary>
	/// Captured once in Awake. Every movement tween targets these positions plus an offset, so
	/// changes made to the children's anchored positions after Awake are not picked up as the new
	/// base.
	/// </summary>
	private Vector2 posizioneInizialeBackground;
	private Vector2 posizioneInizialeForeground;

	/// <summary>
	/// Cached once per frame so the cooldown and the press timer advance by the same amount.
	/// </summary>
	float unscaledDeltaTime;

	/// <summary>
	/// Unity calls this in the editor when the component is added or reset, and Awake calls it
	/// again at runtime. It needs both children to carry a RectTransform and captures their current
	/// colors as the restore colors.
	/// </summary>
	public void Reset() //RIESEGUI ad ogni ricompilazione
	{
		Inizializza();

		backgroundRect = background.GetComponent<RectTransform>();
		foregroundRect = foreground.GetComponent<RectTransform>();

		if (background.GetComponent<Image>())
		{
			backgroundImage = background.GetComponent<Image>();
			coloreBackground = backgroundImage.color;
		}
			
		if (foreground.GetComponent<Image>())
		{
			foregroundImage = foreground.GetComponent<Image>();
			coloreForeground = foregroundImage.color;
		}
		else if (foreground.GetComponent<Text>())
		{
			foregroundText = foreground.GetComponent<Text>();
			coloreForeground = foregroundText.color;
		}
	}

	/// <summary>
	/// The positions are read only after Reset has resolved the rects, which is why Reset is called
	/// first.
	/// </summary>
	void Awake()
	{
		Reset();

		posizioneInizialeBackground = backgroundRect.anchoredPosition;
		posizioneInizialeForeground = foregroundRect.anchoredPosition;
	}

	/// <summary>
	/// Applies an inspector value of false through SetAttivo, so the disabled colors and the
	/// blocked input take effect. A value of true needs no call, because isInteractable starts as
	/// true.
	/// </summary>
	private void Start()
	{
		if (!attivo)
			SetAttivo(false);
	}

	#region Pointer
	/// <summary>
	/// Ignored during the cooldown or while disabled. The press timer restarts here, so a long
	/// press is measured from this moment.
	/// </summary>
	public void OnPointerDown(PointerEventData data)
	{
		if (!isInteractable)
			return;

		premuto = true;
		timerPremuto = 0f;
		PointerDownCallback();
	}

	/// <summary>
	/// Runs, in order, the sound, scale, rotation, movement, color and sprite effects. Each tween
	/// cancels the previous press tween on the same channel first, so repeated presses do not stack
	/// competing tweens.
	/// </summary>
	void PointerDownCallback()
	{
		if (suono)
		{
			if (suonoPointerDown)
				AudioManager.instance.Play(suonoPointerDown, 1f, 0f, 1.0f, 0, false, true);
		}

		if (scala)
		{
			if (scalaBackgroundPointerDown && scalaBackground)
			{
				// The id starts at 0 before any tween has been stored.
				LeanTween.cancel(tweenScalaBackground);
				tweenScalaBackground = LeanTween.scale (background, scalaBackgroundFinalePointerDown, tempoScalaBackgroundPointerDown).setEase (easingScalaBackgroundPointerDown).setIgnoreTimeScale(true).setDelay(delayScalaBackgroundPointerDown).id;
			}
			if (scalaForegroundPointerDown && scalaForeground)
			{
				LeanTween.cancel(tweenScalaForeground);
				tweenScalaForeground = LeanTween.scale (foreground, scalaForegroundFinalePointerDown, tempoScalaForegroundPointerDown).setEase (easingScalaForegroundPointerDown).setIgnoreTimeScale(true).setDelay(delayScalaForegroundPointerDown).id;
			}
		}

		if (rotazione)
		{
			if (rotazioneBackgroundPointerDown && rotazioneBackground)
			{
				LeanTween.cancel(tweenRotazioneBackground);
				tweenRotazioneBackground = LeanTween.rotateLocal (background, new Vector3 (0f, 0f, gradiRotazioneBackgroundPointerDown), tempoRotazioneBackgroundPointerDown).setIgnoreTimeScale(true).setEase (easingRotazioneBackgroundPointerDown).setDelay (delayRotazioneBackgroundPointerDown).id;
			}

			if (rotazioneForegroundPointerDown && rotazioneForeground)
			{
				LeanTween.cancel(tweenRotazioneForeground);
				tweenRotazioneForeground = LeanTween.rotateLocal (foreground, new Vector3 (0f, 0f, gradiRotazioneForegroundPointerDown), tempoRotazioneForegroundPointerDown).setIgnoreTimeScale(true).setEase (easingRotazioneForegroundPointerDown).setDelay(delayRotazioneForegroundPointerDown).id;
			}
		}

		if (movimento)
		{
			if (movimentoBackgroundPointerDown && movimentoBackground)
			{
				LeanTween.cancel(tweenMovimentoBackground);
				// The tween target is the Awake position plus the press offset, not the current
				// position.
				tweenMovimentoBackground = LeanTween.move (backgroundRect, posizioneInizialeBackground + vettoreMovimentoBackgroundPointerDown, tempoMovimentoBackgroundPointerDown).setIgnoreTimeScale(true).setEase (easingMovimentoBackgroundPointerDown).setDelay (delayMovimentoBackgroundPointerDown).id;
			}

			if (movimentoForegroundPointerDown && movimentoForeground)
			{
				LeanTween.cancel(tweenMovimentoForeground);
				tweenMovimentoForeground = LeanTween.move (foregroundRect, posizioneInizialeForeground + vettoreMovimentoForegroundPointerDown, tempoMovimentoForegroundPointerDown).setIgnoreTimeScale(true).setEase (easingMovimentoForegroundPointerDown).setDelay(delayMovimentoForegroundPointerDown).id;
			}
		}

		if (colore)
		{
			if (cambiaColoreBackground)
			{
				// Background color is tweened only through an Image; a background without one gets
				// no color change.
				if (backgroundImage)
				{
					LeanTween.cancel(tweenColoreBackground);
					tweenColoreBackground = LeanTween.color (backgroundRect, coloreTransizioneBackground, tempoTransizioneColoreBackground).id;
				}
			}
			if (cambiaColoreForeground)
			{
				// An Image foreground uses a color tween, and a Text foreground falls back to
				// colorText.
				if (foregroundImage)
				{
				LeanTween.cancel(tweenColoreForeground);
					tweenColoreForeground = LeanTween.color (foregroundRect, coloreTransizioneForeground, tempoTransizioneColoreForeground).id;
				}
				else if (foregroundText)
				{
				LeanTween.cancel(tweenColoreForeground);
					tweenColoreForeground = LeanTween.colorText (foregroundRect, coloreTransizioneForeground, tempoTransizioneColoreForeground).id;
				}
			}
		}

		if (sprite)
		{
			// Stops any running frame sequence so that two sequences never write to the background
			// sprite at once.
			CancellaAnimazioniSprite();
			StartCoroutine (AnimazioneSpritePremuto());
		}
	}

	/// <summary>
	/// When canPressFromOutside is set, a finger or held cursor that slides onto the button counts
	/// as a new press; a cursor that only hovers does not. The press timer restarts, so a long
	/// press is measured from the moment of entry.
	/// </summary>
	public void OnPointerEnter(PointerEventData data)
	{
		if (!isInteractable)
			return;

		if (canPressFromOutside && Input.GetMouseButton(0))
		{
			premuto = true;
			timerPremuto = 0f;
			PointerDownCallback();
		}
	}

	/// <summary>
	/// With canLongPress, only a release before the threshold counts as a tap. After a long press
	/// premuto is already false, so this handler only clears the state. premuto is cleared on every
	/// path.
	/// </summary>
	public void OnPointerUp(PointerEventData data)
	{
		if (!isInteractable)
			return;

		if (premuto) 
		{
			if (canLongPress)
			{
				if (timerPremuto < sogliaLongPress)
				{
					
					PointerUpCallback();
				}
			}
			else
			{
				
				// Without long press, any release of an active press runs the release path.
				PointerUpCallback();
			}
		}
		premuto = false;
	}

	/// <summary>
	/// Shared by a normal release, a long press and an outside release. Release tweens are not
	/// stored, so later events cancel only the press tween ids.
	/// </summary>
	void PointerUpCallback()
	{
		if (suono)
		{
			if (suonoPointerUp)
				AudioManager.instance.Play(suonoPointerUp, 1f, 0f, 1.0f, 0, false, true);
		}

		if (scala)
		{
			if (scalaBackgroundPointerUp && scalaBackground)
			{
				LeanTween.cancel(tweenScalaBackground);
				// Restores the background's scale to the release target on every release.
				LeanTween.scale (background, scalaBackgroundFinalePointerUp, tempoScalaBackgroundPointerUp).setEase (easingScalaBackgroundPointerUp).setDelay(delayScalaBackgroundPointerUp).setIgnoreTimeScale(true);
			}
			if (scalaForegroundPointerUp && scalaForeground)
			{
				LeanTween.cancel(tweenScalaForeground);
				LeanTween.scale (foreground, scalaForegroundFinalePointerUp, tempoScalaForegroundPointerUp).setEase (easingScalaForegroundPointerUp).setDelay(delayScalaForegroundPointerUp).setIgnoreTimeScale(true);
			}
		}

		if (rotazione)
		{
			if (rotazioneBackgroundPointerUp && rotazioneBackground)
			{
				LeanTween.cancel(tweenRotazioneBackground);
				// Release always returns the rotation to zero degrees.
				LeanTween.rotateLocal (background, new Vector3 (0f, 0f, 0f), tempoRotazioneBackgroundPointerUp).setEase (easingRotazioneBackgroundPointerUp).setDelay(delayRotazioneBackgroundPointerUp).setIgnoreTimeScale(true);
			}

			if (rotazioneForegroundPointerUp && rotazioneForeground)
			{
				LeanTween.cancel(tweenRotazioneForeground);
				LeanTween.rotateLocal (foreground, new Vector3 (0f, 0f, 0f), tempoRotazioneForegroundPointerUp).setEase (easingRotazioneForegroundPointerUp).setDelay(delayRotazioneForegroundPointerUp).setIgnoreTimeScale(true);
			}
		}

		if (movimento)
		{
			if (movimentoBackgroundPointerUp && movimentoBackground)
			{
				LeanTween.cancel(tweenMovimentoBackground);
				LeanTween.move (backgroundRect, posizioneInizialeBackground + vettoreMovimentoBackgroundPointerUp, tempoMovimentoBackgroundPointerUp).setEase (easingMovimentoBackgroundPointerUp).setDelay(delayMovimentoBackgroundPointerUp).setIgnoreTimeScale(true);
			}

			if (movimentoForegroundPointerUp && movimentoForeground)
			{
				LeanTween.cancel(tweenMovimentoForeground);
				LeanTween.move (foregroundRect, posizioneInizialeForeground + vettoreMovimentoForegroundPointerUp, tempoMovimentoForegroundPointerUp).setEase (easingMovimentoForegroundPointerUp).setDelay(delayMovimentoForegroundPointerUp).setIgnoreTimeScale(true);
			}
		}

		if (colore)
		{
			if (cambiaColoreBackground)
			{
				if (backgroundImage)
				{
					LeanTween.cancel(tweenColoreBackground);
					// Returns to the color captured in Reset rather than to the color the press
					// tween started from.
					LeanTween.color (backgroundRect, coloreBackground, tempoTransizioneColoreBackground);
				}
			}
			if (cambiaColoreForeground)
			{
				if (foregroundImage)
				{
				LeanTween.cancel(tweenColoreForeground);
					LeanTween.color (foregroundRect, coloreForeground, tempoTransizioneColoreForeground);
				}
				else if (foregroundText)
				{
				LeanTween.cancel(tweenColoreForeground);
					LeanTween.colorText (foregroundRect, coloreForeground, tempoTransizioneColoreForeground);
				}
			}
		}

		if (sprite)
		{
			CancellaAnimazioniSprite();
			// Plays the release frames after stopping whatever sequence was running.
			StartCoroutine (AnimazioneSpriteRelease());
		}


		// Starts the cooldown. With 0.3, every handler ignores input until Update has counted past
		// 0.3 s of unscaled time. A value of zero or less disables the cooldown.
		if (sogliaIsInteractable > 0f)
		{
			isInteractable = false;
		}

		// premuto is still true when this is reached from a release, and already cleared on a long
		// press. That limits the tap callback to presses that began on, or entered, this button.
		if (premuto)
			callbackTap.Invoke();
	}

	/// <summary>
	/// Plays the cancel effects only when the pointer leaves during an active press. Clearing
	/// premuto means a later release off the button fires no tap.
	/// </summary>
	public void OnPointerExit(PointerEventData data)
	{
		if (!isInteractable)
			return;

		if (premuto)
		{
			PointerExitCallback();
		}

		premuto = false;
	}

	/// <summary>
	/// Mirrors the release effects using the exit settings. It starts no cooldown and invokes no
	/// event.
	/// </summary>
	void PointerExitCallback()
	{
		if (suono)
		{
			if (suonoPointerExit)
				AudioManager.instance.Play(suonoPointerExit, 1f, 0f, 1.0f, 0, false, true);
		}

		if (scala)
		{
			if (scalaBackgroundPointerExit && scalaBackground)
			{
				LeanTween.cancel(tweenScalaBackground);
				LeanTween.scale (background, scalaBackgroundFinalePointerExit, tempoScalaBackgroundPointerExit).setEase (easingScalaBackgroundPointerExit).setDelay(delayScalaBackgroundPointerExit).setIgnoreTimeScale(true);
			}
			if (scalaForegroundPointerExit && scalaForeground)
			{
				LeanTween.cancel(tweenScalaForeground);
				LeanTween.scale (foreground, scalaForegroundFinalePointerExit, tempoScalaForegroundPointerExit).setEase (easingScalaForegroundPointerExit).setDelay(delayScalaForegroundPointerExit).setIgnoreTimeScale(true);
			}
		}

		if (rotazione)
		{
			if (rotazioneBackgroundPointerExit && rotazioneBackground)
			{
				LeanTween.cancel(tweenRotazioneBackground);
				LeanTween.rotateLocal (background, new Vector3 (0f, 0f, 0f), tempoRotazioneBackgroundPointerExit).setEase (easingRotazioneBackgroundPointerExit).setDelay(delayRotazioneBackgroundPointerExit).setIgnoreTimeScale(true);
			}

			if (rotazioneForegroundPointerExit && rotazioneForeground)
			{
				LeanTween.cancel(tweenRotazioneForeground);
				LeanTween.rotateLocal (foreground, new Vector3 (0f, 0f, 0f), tempoRotazioneForegroundPointerExit).setEase (easingRotazioneForegroundPointerExit).setDelay(delayRotazioneForegroundPointerExit).setIgnoreTimeScale(true);
			}
		}

		if (movimento)
		{
			if (movimentoBackgroundPointerExit && movimentoBackground)
			{
				LeanTween.cancel(tweenMovimentoBackground);
				LeanTween.move (backgroundRect, posizioneInizialeBackground + vettoreMovimentoBackgroundPointerExit, tempoMovimentoBackgroundPointerExit).setEase (easingMovimentoBackgroundPointerExit).setDelay(delayMovimentoBackgroundPointerExit).setIgnoreTimeScale(true);
			}

			if (movimentoForegroundPointerExit && movimentoForeground)
			{
				LeanTween.cancel(tweenMovimentoForeground);
				LeanTween.move (foregroundRect, posizioneInizialeForeground + vettoreMovimentoForegroundPointerExit, tempoMovimentoForegroundPointerExit).setEase (easingMovimentoForegroundPointerExit).setDelay(delayMovimentoForegroundPointerExit).setIgnoreTimeScale(true);
			}
		}

		if (colore)
		{
			if (cambiaColoreBackground)
			{
				if (backgroundImage)
				{
				LeanTween.cancel(tweenColoreBackground);
					LeanTween.color (backgroundRect, coloreBackground, tempoTransizioneColoreBackground);
				}
			}
			if (cambiaColoreForeground)
			{
				if (foregroundImage)
				{
				LeanTween.cancel(tweenColoreForeground);
					LeanTween.color (foregroundRect, coloreForeground, tempoTransizioneColoreForeground);
				}
				else if (foregroundText)
				{
				LeanTween.cancel(tweenColoreForeground);
					LeanTween.colorText (foregroundRect, coloreForeground, tempoTransizioneColoreForeground);
				}
			}
		}

		if (sprite)
		{
			CancellaAnimazioniSprite();
			StartCoroutine (AnimazioneSpriteCancel());
		}
	}

	/// <summary>
	/// Reuses the release effects and cooldown through PointerUpCallback, then adds the long-press
	/// sound and event. Update has already cleared premuto, so the tap event is skipped.
	/// </summary>
	void LongPressCallback()
	{
		PointerUpCallback();
		if (suono)
		{
			if (suonoPointerLongPress)
				AudioManager.instance.Play (suonoPointerLongPress, 1f, 0f, 1.0f, 0, false, true);
		}
		callbackLongPress.Invoke();
	}
	#endregion

	/// <summary>
	/// Sets attivo and isInteractable together. Enabling therefore ends any cooldown in progress at
	/// once, and disabling blocks every pointer handler. Colors are set instantly, not tweened.
	/// </summary>
	public void SetAttivo(bool val)
	{
		if (val)
		{
			if (cambiaColoreSeDisattivato)
			{
				if (backgroundImage)
					backgroundImage.color = coloreBackground;
				if (foregroundImage)
					foregroundImage.color = coloreForeground;
				else if (foregroundText)
					foregroundText.color = coloreForeground;
			}
			attivo = val;
			isInteractable = val;
		}
		else
		{
			if (cambiaColoreSeDisattivato)
			{
				if (backgroundImage)
					backgroundImage.color = coloreBackgroundDisattivato;
				if (foregroundImage)
					foregroundImage.color = coloreForegroundDisattivato;
				else if (foregroundText)
					foregroundText.color = coloreForegroundDisattivato;
			}
			attivo = val;
			isInteractable = val;
		}
	}

	/// <summary>
	/// Shows each press frame in turn and leaves the last one displayed. With an empty array the
	/// flag is set and cleared in the same call.
	/// </summary>
	IEnumerator AnimazioneSpritePremuto()
	{
		isPressing = true;
		for (int i=0; i<spritePointerDown.Length; i++)
		{
			backgroundImage.sprite = spritePointerDown [i];
			yield return new WaitForSecondsRealtime (velocitaAnimazioneSprite);
		}
		isPressing = false;
	}

	/// <summary>
	/// Plays the release frames in the same way. Whichever sequence ran last decides the final
	/// sprite.
	/// </summary>
	IEnumerator AnimazioneSpriteRelease()
	{
		isReleasing = true;
		for (int i=0; i<spritePointerUp.Length; i++)
		{
			backgroundImage.sprite = spritePointerUp [i];
			yield return new WaitForSecondsRealtime (velocitaAnimazioneSprite);
		}
		isReleasing = false;
	}

	/// <summary>
	/// Plays the cancel frames that follow a pointer exit during a press.
	/// </summary>
	IEnumerator AnimazioneSpriteCancel()
	{
		isCancelling = true;
		for (int i=0; i<spriteCancel.Length; i++)
		{
			backgroundImage.sprite = spriteCancel [i];
			yield return new WaitForSecondsRealtime (velocitaAnimazioneSprite);
		}
		isCancelling = false;
	}

	/// <summary>
	/// StopAllCoroutines halts every coroutine started by this component, not only the sprite
	/// sequences. The flag checks afterwards make sure no busy flag stays true after a sequence is
	/// cut short.
	/// </summary>
	void CancellaAnimazioniSprite()
	{
		StopAllCoroutines();
		if (isReleasing)
		{
			StopCoroutine("AnimazioneSpriteRelease");
			isReleasing = false;
		}
		if (isPressing)
		{
			StopCoroutine("AnimazioneSpritePremuto");
			isPressing = false;
		}
		if (isCancelling)
		{
			StopCoroutine("AnimazioneSpriteCancel");
			isCancelling = false;
		}
	}

	/// <summary>
	/// Update sfrutta Time.unscaledDeltaTime e funziona anche con gioco in pausa e timeScale = 0
	/// </summary>
	void Update()
	{
		// Unscaled time keeps the cooldown and the long-press timing working while timeScale is
		// zero.
		unscaledDeltaTime = Time.unscaledDeltaTime;

		// The cooldown counts only while the button is enabled. With a threshold of 0.3 and 0.016
		// s frames, input returns after 19 frames, because 19 × 0.016 = 0.304 is the first sum
		// above 0.3.
		if (attivo && !isInteractable && sogliaIsInteractable>0f)
		{
			timerIsInteractable += unscaledDeltaTime;

			if (timerIsInteractable > sogliaIsInteractable)
			{
				isInteractable = true;
				timerIsInteractable = 0f;
			}
		}

		if (premuto)
		{
			// Keeps counting until the release, exit or long press clears premuto.
			timerPremuto += unscaledDeltaTime;

			// premuto is cleared before the callback, so the long press reuses the release effects
			// without the tap, fires only once per hold, and the later OnPointerUp skips the tap path.
			if (canLongPress && timerPremuto > sogliaLongPress)
			{
				premuto = false;
				LongPressCallback();
			}

			// Checked again because the long-press branch above may just have ended the press.
			if (premuto)
			{
				// Ends a press that began from outside when the left button is lifted anywhere.
				// PointerUpCallback runs while premuto is still true, so the tap fires before the
				// flag is cleared.
				if (canPressFromOutside && Input.GetMouseButtonUp(0))
				{
					PointerUpCallback();
					premuto = false;
				}
			}
		}
	}

	/// <summary>
	/// Reachable from the component's context menu in the inspector. References that are already
	/// set are left unchanged.
	/// </summary>
	[ContextMenu ("Inizializza")]
	public void Inizializza() //Non mettere a mano
	{
		if (!background)
		{
			// Looks only among direct children for the exact names "Background" and "Foreground".
			if (transform.Find ("Background"))
			{
				background = transform.Find ("Background").gameObject;
			}
			else
			{
				// A created child gets only a RectTransform, so it has no Image or Text until one
				// is added, and the color and sprite features do nothing on it.
				background = new GameObject ("Background");
				background.AddComponent<RectTransform>();
				// Passing false keeps the new child's local values instead of preserving its world
				// position, so it sits at the parent's origin.
				background.transform.SetParent (transform, false);
			}
		}

		if (!foreground)
		{
			if (transform.Find ("Foreground"))
			{
				foreground = transform.Find ("Foreground").gameObject;
			}
			else
			{
				foreground = new GameObject ("Foreground");
				foreground.AddComponent<RectTransform>();
				foreground.transform.SetParent (transform, false);
			}
		}
	}

}

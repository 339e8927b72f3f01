/*
 * Rotates the object in one of two modes. Normale turns it each frame by rotazione scaled by frame
 * time. Curva drives a single axis, chosen by Aggiorna, through a full turn per cycle and writes
 * the angle outright. PlayOneShot runs a fixed number of cycles, then pauses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Rotazione : MonoBehaviour {

	public bool isPlaying = true;
	public Vector3 rotazione;
	public Space coordinateLocali = Space.Self;
	public bool timeIndipendent = true;

	[Header("Attento: se è CURVA muovi UN SOLO asse"), Space]
	public TipoRotazione tipoRotazione;
	public AnimationCurve curvaAnimazione = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public UnityEvent callbackAnimazione;

	Transform trans;

	float t;
	float currentKeyframe;
	float oldKeyframe;
	float velocita;
	Vector3 asse;
	float tempo;

	public enum TipoRotazione
	{
		Normale,
		Curva
	}

	// Use this for initialization
	void Start () {
		trans = GetComponent<Transform>();
		Aggiorna();
	}
	
	// Update is called once per frame
	void Update () {

		if (!isPlaying)
		{
			return;
		}

		if (tipoRotazione == TipoRotazione.Normale)
		{
			float deltaTime=0;
			if (timeIndipendent)
			{ deltaTime = Time.unscaledDeltaTime; }
			else
			{ deltaTime = Time.deltaTime; }
			// Scaled by 100, so a rotazione of (0, 1, 0) turns 100 degrees a second about y.
			trans.Rotate(rotazione*deltaTime*100, coordinateLocali);
		}
		else if (tipoRotazione == TipoRotazione.Curva)
		{

			if (timeIndipendent)
			{ tempo += Time.unscaledDeltaTime; }
			else
			{ tempo += Time.deltaTime; }
			currentKeyframe = (tempo * velocita) % 1f;

			// For a positive velocita, the curve is read on the fraction of elapsed cycles, from 0
			// to 1, and mapped to 0 to 360 degrees; velocita 2 gives two turns a second.
			t = curvaAnimazione.Evaluate(currentKeyframe) * 360f;

			if (callbackAnimazione.GetPersistentEventCount() > 0)
			{
				if ((currentKeyframe < oldKeyframe && velocita > 0f) || (currentKeyframe > oldKeyframe && velocita < 0f)) { callbackAnimazione.Invoke(); }
				oldKeyframe = currentKeyframe;
			}

			// Setting the angles outright zeroes the other two axes.
			trans.localEulerAngles = asse * t;
		}
	}

	public void PlayOneShot(bool animazioneCompleta = true)
	{
		if (tipoRotazione == TipoRotazione.Curva)
		{ StartCoroutine(PlayOneShotCoroutine(animazioneCompleta)); }
		else
		{ Debug.LogWarning("Rotazione: usa una curva di animazione!"); }
	}

	IEnumerator PlayOneShotCoroutine(bool animazioneCompleta = true)
	{
		isPlaying = true;
		float tempoDaTrascorrere = animazioneCompleta ? 2f : 1f;
		t = 0;
		tempo = 0;
		// Only waits while Update advances tempo, so the shot ends after 2 cycles, or 1 when
		// animazioneCompleta is false, and then isPlaying stops Update.
		while (tempo*velocita<tempoDaTrascorrere)
		{
			yield return null;
		}
		isPlaying = false;
	}

	public void SetIsPlaying(bool val)
	{
		isPlaying = val;
	}


	/// <summary>
	/// x is the default axis; y replaces it when |y| &gt; |x|, and z replaces the choice when |z|
	/// &gt; |y|, so (0, 0, 2) gives velocita 2 about forward.
	/// </summary>
	public void Aggiorna()
	{
		velocita = rotazione.x;
		asse = Vector3.right;

		if(Mathf.Abs(rotazione.y) > Mathf.Abs(rotazione.x))
		{
			velocita = rotazione.y;
			asse = Vector3.up;
		}
		if (Mathf.Abs(rotazione.z) > Mathf.Abs(rotazione.y))
		{
			velocita = rotazione.z;
			asse = Vector3.forward;
		}
	}

	void OnValidate()
	{
		if (tipoRotazione == TipoRotazione.Curva)
		{
			Aggiorna();
		}
	}
}

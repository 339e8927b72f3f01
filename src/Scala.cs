/*
 * Pulses the object's scale between its scale at Start and scalaFinale along a curve read at
 * elapsed play time times velocita. Time only accumulates while isPlaying is true, so pausing
 * resumes at the same point; PlayOneShot restarts from zero, plays a set span and pauses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Scala : MonoBehaviour {

	public bool isPlaying = true;
	public Vector3 scalaFinale = new Vector3(1.1f, 1.1f, 1.1f);
	public float velocita = 5;
	public bool timeIndipendent = true;
	public AnimationCurve curva = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, 1f));

	[Header("Opzionale")]
	public UnityEvent callbackAnimazione;

	float tempo;

	Transform trans;
	Vector3 scalaIniziale;

	float t;
	float tempoPausa;


	// Use this for initialization
	void Start () {
		trans = GetComponent<Transform>();
		scalaIniziale = trans.localScale;
	}
	
	// Update is called once per frame
	void Update () {

		if (!isPlaying)
		{
			return;
		}

		if (timeIndipendent)
		{ tempo += Time.unscaledDeltaTime; }
		else
		{ tempo += Time.deltaTime; }

		t = curva.Evaluate(tempo * velocita);

		if (callbackAnimazione.GetPersistentEventCount() > 0)
		{
			currentKeyframe = ( tempo * velocita ) % 1f;
			if ((currentKeyframe < oldKeyframe && velocita > 0f) || (currentKeyframe > oldKeyframe && velocita < 0f)) { callbackAnimazione.Invoke(); }
			oldKeyframe = currentKeyframe;
		}


		// Unclamped, so the default curve's -1 mirrors the target: from scale 1 toward 1.1, it
		// reaches 0.9.
		trans.localScale = Vector3.LerpUnclamped(scalaIniziale, scalaFinale,  t);
	}

	public void PlayOneShot(bool animazioneCompleta = true)
	{ StartCoroutine(PlayOneShotCoroutine(animazioneCompleta)); }

	IEnumerator PlayOneShotCoroutine(bool animazioneCompleta = true)
	{
		isPlaying = true;
		// In curve units; with velocita 5, a full shot lasts 2 / 5 = 0.4 seconds and a half one
		// 0.2 seconds.
		float tempoDaTrascorrere = animazioneCompleta ? 2f : 1f;
		t = 0;
		tempo = 0;
		while (tempo * velocita < tempoDaTrascorrere)
		{
			yield return null;
		}
		isPlaying = false;
	}

	public void SetIsPlaying(bool val)
	{
		isPlaying = val;
	}




	void Reset()
	{
		curva.postWrapMode = WrapMode.PingPong;
		curva.preWrapMode = WrapMode.PingPong;
	}

	float currentKeyframe;
	float oldKeyframe;
}

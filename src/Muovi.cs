/*
 * Moves the object between a start and an end point. Each frame a curve is read at the game clock
 * times velocita, and the object is placed that far along the line. The start is
 * posizioneInizialeTrans or the object's own position; the end is posizioneFinale or start plus
 * vettoreMovimento.
 */
using UnityEngine;
using UnityEngine.Events;


public class Muovi : MonoBehaviour {

	[Header("Opzionale")]
	[Tooltip("Quando muovi le posizioni devono essere aggiornate o restano dove le hai inizializzate?")]
	public bool aggiornaPosizioni;
	public Transform posizioneFinale;
	public Transform posizioneInizialeTrans;
	public UnityEvent callbackAnimazione;

	public float velocita = 1;
	public bool timeIndipendent = true;
	public AnimationCurve curva = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));



	float tempo;

	Transform trans;
	Vector3 posizioneIniziale;
	public Vector3 vettoreMovimento;
	Vector3 posizioneFinaleVettore;

	float t;
	float tempoPausa;


	// Use this for initialization
	void Start () {
		trans = GetComponent<Transform>();
		if (!posizioneInizialeTrans)
		{
			posizioneIniziale = trans.position;
		}
		else
		{
			posizioneIniziale = posizioneInizialeTrans.position;
		}

		if (posizioneFinale)
		{
			posizioneFinaleVettore = posizioneFinale.position;
		}
		else
		{
			posizioneFinaleVettore = posizioneIniziale + vettoreMovimento;
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (timeIndipendent)
		{
			tempo = Time.unscaledTime;
		}
		else
		{
			tempo = Time.time;
		}

		// The clock counts from start-up, not from when this component began, so with velocita 1
		// and the PingPong wrap set by Reset, each one-way trip takes one second.
		t = curva.Evaluate(tempo*velocita);

		// Only listeners set in the inspector are counted, so one added only from code never
		// fires.
		if (callbackAnimazione.GetPersistentEventCount() > 0)
		{
			// With velocita 2 the fraction goes from 0.98 to 0.02, and that drop fires the event
			// twice a second.
			currentKeyframe = ( tempo * velocita ) % 1f;
			if ((currentKeyframe < oldKeyframe && velocita > 0f) || (currentKeyframe > oldKeyframe && velocita < 0f)) { callbackAnimazione.Invoke(); }
			oldKeyframe = currentKeyframe;
		}

		if (aggiornaPosizioni) { AggiornaPosizioni(); }

		// Unclamped, so a curve value of 1.2 places the object 20% past the end point.
		trans.position= Vector3.LerpUnclamped(posizioneIniziale, posizioneFinaleVettore,  t);
	}




	void AggiornaPosizioni()
	{
		if (posizioneInizialeTrans)
		{
			posizioneIniziale = posizioneInizialeTrans.position;
		}

		if (posizioneFinale)
		{
			posizioneFinaleVettore = posizioneFinale.position;
		}
	}


	void Reset()
	{
		curva.postWrapMode = WrapMode.PingPong;
		curva.preWrapMode = WrapMode.PingPong;
	}

	float currentKeyframe;
	float oldKeyframe;
}

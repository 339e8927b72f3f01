/*
 * Swings the object about its local z axis. The curve, read at the game clock times velocita,
 * scales angolo and is added to the z angle found at Start. The event fires once per curve unit,
 * as in Muovi.
 */
using UnityEngine;
using UnityEngine.Events;

public class Pendolo : MonoBehaviour {

	public float velocita = 1;
	public float angolo = 90;
	public bool timeIndipendent = true;
	public AnimationCurve curva = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, 1f));
	public UnityEvent callbackAnimazione;

	float angoloIniziale;
	Transform trans;
	float tempo;

	float t;

	// Use this for initialization
	void Start () {
		trans = GetComponent<Transform>();
		angoloIniziale = trans.localEulerAngles.z;
	}
	
	// Update is called once per frame
	void Update () {

		if (timeIndipendent)
		{ tempo = Time.unscaledTime; }
		else
		{ tempo = Time.time; }

		t = curva.Evaluate(tempo*velocita);

		if (callbackAnimazione.GetPersistentEventCount() > 0)
		{
			currentKeyframe = ( tempo * velocita ) % 1f;
			if ((currentKeyframe < oldKeyframe && velocita > 0f) || (currentKeyframe > oldKeyframe && velocita < 0f)) { callbackAnimazione.Invoke(); }
			oldKeyframe = currentKeyframe;
		}

		// With angolo 90 and the default curve from -1 to 1, z swings from 90 degrees below its
		// start to 90 above; x and y are kept.
		trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y, angoloIniziale + t * angolo);
	}


	void Reset()
	{
		curva.postWrapMode = WrapMode.PingPong;
		curva.preWrapMode = WrapMode.PingPong;
	}

	float currentKeyframe;
	float oldKeyframe;
}

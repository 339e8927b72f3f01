/*
 * Holds one touch's screen and world positions, with its previous, first and last ones, its times
 * and its index; EventoTocco is a UnityEvent carrying a Tocco, so handlers can be set in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Tocco
{
	public Vector3 posizione;
	public Vector3 delta;
	public Vector3 oldPosizione;
	public Vector3 posizioneIniziale;
	public Vector3 posizioneFinale;

	public bool isOnGameObject;

	public Vector3 posizioneWorld;
	public Vector3 deltaWorld;
	public Vector3 oldPosizioneWorld;
	public Vector3 posizioneInizialeWorld;
	public Vector3 posizioneFinaleWorld;

	public float tempoTocco;
	public float tempoInizioTocco;
	public float tempoFineTocco;
	public Vector3 posizioneFinalePreviousTocco;
	public int indiceTocco;

	public Tocco(int id)
	{
		indiceTocco = id;
	}
}

[System.Serializable]
public class EventoTocco : UnityEvent<Tocco>{ }

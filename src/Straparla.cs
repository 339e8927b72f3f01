/*
 * Animates a set of speech bubbles that pop in and out forever, each with a sound. On enable,
 * every bubble is shrunk to zero scale. Then bubbles 0 to 3 start their own loops half a second
 * apart, so the array needs at least four entries and only those four animate. Each loop plays the
 * audio, scales the bubble up, holds it, scales it down and rests before repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Straparla : MonoBehaviour
{
    public GameObject[] fumetti;
    public float velocitaComparsa;
    public float tempoPermanenza;
    public float velocitaScomparsa;
    public float tempoRiposo;
    public AnimationCurve curvaComparsa, curvaScomparsa;

    public AudioSource myAudio;
    private IEnumerator Inizializza()
    {
        for (int i = 0; i < fumetti.Length; i++)
        {
            fumetti[i].transform.localScale = Vector3.zero;
        }
        // The 0.5 s gaps offset the four loops from each other, so the bubbles do not pop in
        // unison.
        yield return new WaitForSeconds(0.5f);
        ScalaFumetto(0);
        yield return new WaitForSeconds(0.5f);
        ScalaFumetto(1);
        yield return new WaitForSeconds(0.5f);
        ScalaFumetto(2);
        yield return new WaitForSeconds(0.5f);
        ScalaFumetto(3);
    }

    private void OnEnable()
    {
        StartCoroutine(Inizializza());
    }

    private void ScalaFumetto(int i)
    {
        StartCoroutine(ScalaFumettoCoroutine(i));
    }

    private IEnumerator ScalaFumettoCoroutine(int i)
    {
        while (true)
        {
                // Random.value lies in 0 to 1, so the pitch varies between 1.0 and 1.1 on each
                // cycle.
                myAudio.pitch = 1 + Random.value * 0.1f;
                myAudio.Play();
                LeanTween.scale(fumetti[i], Vector3.one, velocitaComparsa).setEase(curvaComparsa);
                // Waits for the grow tween plus the hold time, for example 0.3 + 2 = 2.3 s, before
                // shrinking.
                yield return new WaitForSeconds(velocitaComparsa + tempoPermanenza);
                LeanTween.scale(fumetti[i], Vector3.zero, velocitaScomparsa).setEase(curvaScomparsa);
                yield return new WaitForSeconds(velocitaScomparsa + tempoRiposo);
        }
    }
}

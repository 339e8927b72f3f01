/*
 * Drops or raises a row of curtain objects with LeanTween, moving each one vertically to the Y of
 * a closed or a raised marker. Each curtain gets its own start delay, sampled from a curve at its
 * share of the row, which makes the motion ripple across the row. Any running tweens on the
 * curtains are cancelled first, so a close can interrupt an open and the reverse.
 */
using UnityEngine;

public class TransitionManager : MonoBehaviour
{
    public AnimationCurve curvaDelayDiscesa;
    public AnimationCurve curvaDelaySalita;
    public AnimationCurve curvaCadutaSingolo;
    public AnimationCurve curvaSalitaSingolo;
    public Transform posChiuso;
    public Transform posAlzato;
    public GameObject[] tende;

    public float modificatoreVelocitaAnimazioneCaduta = 1f;
    public float modificatoreVelocitaAnimazioneSalita = 1f;
    public float velocitaChiusura = 0.2f;
    public float velocitaApertura = 0.2f;

    [ContextMenu("CalaSipario")]
    public void CalaSipario()
    {
        for (int i = 0; i < tende.Length; i++)
        {
            LeanTween.cancel(tende[i]);
        }
        float[] delays = new float[tende.Length];
        // For 4 curtains the step is 0.25, so the curve is sampled at 0, 0.25, 0.5 and 0.75, never
        // at 1. With an empty array the loops simply never run.
        float amount = 1f / tende.Length;
        for (int i = 0; i < tende.Length; i++)
        {
            delays[i] = curvaDelayDiscesa.Evaluate(i * amount);
        }

        for (int i = 0; i < tende.Length; i++)
        {
            // The sampled delay is multiplied by the speed modifier, so a larger modifier spreads
            // the ripple out further.
            LeanTween.moveY(tende[i], posChiuso.position.y, velocitaChiusura).setEase(curvaCadutaSingolo).setDelay(delays[i] * modificatoreVelocitaAnimazioneCaduta);
        }
    }

    public void AlzaSipario()
    {
        for (int i = 0; i < tende.Length; i++)
        {
            LeanTween.cancel(tende[i]);
        }
                float[] delays = new float[tende.Length];
        float amount = 1f / tende.Length;
        for (int i = 0; i < tende.Length; i++)
        {
            delays[i] = curvaDelaySalita.Evaluate(i * amount);
        }

        for (int i = 0; i < tende.Length; i++)
        {
            LeanTween.moveY(tende[i], posAlzato.position.y, velocitaApertura).setEase(curvaSalitaSingolo).setDelay(delays[i] * modificatoreVelocitaAnimazioneSalita);
        }
    }
}

/*
 * Opens and closes a row of strips by stretching their width with LeanTween rather than moving
 * them. Start records each strip's original X scale and collapses it to zero width. Closing widens
 * each strip to 2.3 times that recorded width, and opening shrinks it back to zero. Per-strip
 * delays come from a curve sampled at i divided by the strip count. Each call cancels running
 * tweens first, so either transition can interrupt the other.
 */
using UnityEngine;

public class TransitionManagerStrisce : MonoBehaviour
{
    public AnimationCurve curvaDelayDiscesa;
    public AnimationCurve curvaDelaySalita;
    public AnimationCurve curvaCadutaSingolo;
    public AnimationCurve curvaSalitaSingolo;
    public GameObject[] tende;

    /// <summary>
    /// This is filled only in Start, so neither transition can run before Start has completed.
    /// </summary>
    private float[] scaleIniziali;


    public float modificatoreVelocitaAnimazioneCaduta = 1f;
    public float modificatoreVelocitaAnimazioneSalita = 1f;
    public float velocitaChiusura = 0.2f;
    public float velocitaApertura = 0.2f;

    private void Start() {

        scaleIniziali = new float[tende.Length];

        for (int i = 0; i < tende.Length; i++)
        {
            scaleIniziali[i] = tende[i].transform.localScale.x;
            // This also resets Y and Z scale to 1 and keeps only the X value for later use.
            tende[i].transform.localScale = new Vector3(0,1,1);
        }

    }

    [ContextMenu("CalaSipario")]
    public void CalaSipario()
    {
        for (int i = 0; i < tende.Length; i++)
        {
            LeanTween.cancel(tende[i]);
        }
        float[] delays = new float[tende.Length];
        float amount = 1f / tende.Length;
        for (int i = 0; i < tende.Length; i++)
        {
            delays[i] = curvaDelayDiscesa.Evaluate(i * amount);
        }

        for (int i = 0; i < tende.Length; i++)
        {
            // For example, a strip whose width was 0.5 when Start ran grows to 1.15.
            LeanTween.scaleX(tende[i], scaleIniziali[i]*2.3f, velocitaChiusura).setEase(curvaCadutaSingolo).setDelay(delays[i] * modificatoreVelocitaAnimazioneCaduta);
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
            // The strips go back to zero width, which is the same state Start leaves them in.
            LeanTween.scaleX(tende[i], 0, velocitaApertura).setEase(curvaSalitaSingolo).setDelay(delays[i] * modificatoreVelocitaAnimazioneSalita);
        }
    }
}

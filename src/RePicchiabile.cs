/*
 * Plays a hit reaction. Each Picchia call starts a coroutine, restarting it if one is already
 * running. The coroutine fires particles and a sound and switches the face to frightened sprites
 * and the hit animation. After the length of the hit clip, it restores the normal face and the
 * idle animation.
 */
using UnityEngine;

public class RePicchiabile : MonoBehaviour
{
    public Animation animationRe;
    public AnimationClip animazione_Idle;
    public AnimationClip animazione_Colpito;
    public ParticleSystem particelle;
    public AudioClip suonoPicchio;

    public SpriteRenderer occhioDx;
    public SpriteRenderer occhioSx;
    public SpriteRenderer bocca;
    public Sprite occhioNormale;
    public Sprite occhioSpaventato;
    public Sprite boccaNormale;
    public Sprite boccaSpaventata;
    
    private Coroutine picchiaCoroutine;
    private bool isPunching;

    public void Picchia()
    {
        if (!isPunching)
        {
            picchiaCoroutine = StartCoroutine(PicchiaCoroutine());
        }
        else
        {
            // Stopping the running coroutine skips its reset step. The new coroutine sets the
            // frightened face again and restarts the wait, so rapid hits keep the face frightened
            // until the last hit finishes.
            if (picchiaCoroutine != null)
            {
                StopCoroutine(picchiaCoroutine);
            }

            picchiaCoroutine = StartCoroutine(PicchiaCoroutine());
        }
    }

    private System.Collections.IEnumerator PicchiaCoroutine()
    {
        isPunching = true;
        particelle.Play();

        if (AudioManager.instance)
            AudioManager.instance.Play(suonoPicchio, 1f, 0.05f, 1f, 0, false, true);

        occhioDx.sprite = occhioSpaventato;
        occhioSx.sprite = occhioSpaventato;
        bocca.sprite = boccaSpaventata;

        PlayAnimazione("Animazione_Re_Colpito"); 

        // A realtime wait, so the reset follows the length of the hit clip even when
        // Time.timeScale is changed.
        yield return new WaitForSecondsRealtime(animazione_Colpito.length);

        isPunching = false;

        occhioDx.sprite = occhioNormale;
        occhioSx.sprite = occhioNormale;
        bocca.sprite = boccaNormale;

        PlayAnimazione("Animazione_Re_Idle");
    }

    private void PlayAnimazione(string nomeAnimazione, float velocitaAnimazione = .2f)
    {
        if (animationRe.IsPlaying(nomeAnimazione))
        {
            animationRe.Stop();
        }

        animationRe.CrossFade(nomeAnimazione, velocitaAnimazione);
    }
}

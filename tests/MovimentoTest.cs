/*
 * Checks the looping motion components (Muovi, Pendolo, Scala, Rotazione) against their curves on
 * unscaled time, in the menu and at the table, along with the one-shot mode of Rotazione and Scala
 * and the fist positioner. Expected values are recomputed from each component's own curve and
 * speed at the current Time.unscaledTime and compared with the transform.
 */
using UnityEngine;
using Xunit;
using static Partita;

public class MovimentoTest
{
    [Fact]
    public void MuoviPendoloScalaERotazioneNormaleSeguonoLeLoroCurveEDisableSpegne()
    {
        using var p = new Partita();
        p.NelMenu();
        p.Aspetta(1.3f);
        var nuvola = Oggetto("Nuvola").GetComponent<Muovi>();
        // The curve value t at unscaledTime × velocita maps the cloud onto x from -3 to 3 at fixed
        // y 4 and z 2. For example, t = 0.5 gives x = 0.
        float t = nuvola.curva.Evaluate(Time.unscaledTime * nuvola.velocita);
        Assert.Equal(new Vector3(-3 + 6 * t, 4, 2), nuvola.transform.position);

        var stendardo = Oggetto("Stendardo").GetComponent<Pendolo>();
        // The pendulum angle is curve × angolo on z. It is shifted into 0–360 as localEulerAngles
        // reports it, so -10 becomes 350.
        float gradi = stendardo.curva.Evaluate(Time.unscaledTime * stendardo.velocita) * stendardo.angolo;
        Assert.Equal((gradi + 360) % 360, stendardo.transform.localEulerAngles.z, 2);

        var stella = Oggetto("Stella").GetComponent<Scala>();
        Assert.NotEqual(Vector3.one, stella.transform.localScale);
        Assert.InRange(stella.transform.localScale.x, 1f, 1.1f);

        // The sun turns 30 degrees per second. PlayOneShot on this Rotazione only logs a request
        // for an animation curve.
        Transform sole = Oggetto("Sole").transform;
        float prima = sole.localEulerAngles.z;
        p.Aspetta(1);
        Assert.Equal((prima + 30) % 360, sole.localEulerAngles.z, 1);
        sole.GetComponent<Rotazione>().PlayOneShot();
        Assert.Contains("Rotazione: usa una curva di animazione!", p.log);

        Assert.False(Oggetto("GrigliaEditor").activeSelf);
    }

    [Fact]
    public void IlTavoloGiraSullaCurvaEPlayOneShotSiFermaMentreCiboEBillboardTengonoLaPosa()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        Rotazione tavolo = cl.scriptRotazione;
        Transform cibo = Piatti(cl)[0].ciboTrans;
        // While the table spins, the food keeps its world rotation, and the candle is
        // counter-turned so that its local y equals 360 minus the table's y.
        Quaternion rotazioneCibo = cibo.rotation;
        p.Aspetta(0.5f);
        Assert.NotEqual(0f, tavolo.transform.localEulerAngles.y);
        Assert.True(Vector3.Distance(rotazioneCibo.eulerAngles, cibo.rotation.eulerAngles) < 0.01f);
        Assert.Equal((360 - tavolo.transform.localEulerAngles.y) % 360, Oggetto("Candela").transform.localEulerAngles.y, 1);

        // PlayOneShot sets isPlaying again, and the one shot ends within 2 / rotazione.y seconds
        // plus 0.1. At a y speed of 4 that is a 0.6 s wait.
        tavolo.isPlaying = false;
        tavolo.PlayOneShot();
        Assert.True(tavolo.isPlaying);
        p.Aspetta(2 / cl.scriptRotazione.rotazione.y + 0.1f);
        Assert.False(tavolo.isPlaying);

        // The king faces the same way as the camera. Corpo is stretched on y by 1 / cos 25°, about
        // 1.1034.
        Assert.Equal(cl.telecamera.transform.rotation.eulerAngles, Oggetto("Re").transform.rotation.eulerAngles);
        Assert.Equal(1 / Mathf.Cos(25 * Mathf.PI / 180), Oggetto("Corpo").transform.localScale.y, 4);

        Scala punti = cl.scrittaPunti.GetComponent<Scala>();
        // The score label's one-shot pulse is above 1.2 at 0.125 s and has stopped by 0.575 s.
        punti.PlayOneShot();
        p.Aspetta(0.125f);
        Assert.True(punti.transform.localScale.x > 1.2f);
        p.Aspetta(0.45f);
        Assert.False(punti.isPlaying);
    }

    [Fact]
    public void IlPosizionatoreMetteIlPugnoSuOgniSegnaposto()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        // Each positioner call moves the fist exactly onto its matching placeholder transform.
        var posizionatore = cl.pugno.GetComponent<PugnoPositionSetter>();
        posizionatore.Attacco();
        Assert.Equal(cl.posizionePugnoAttacco.position, cl.pugno.position);
        posizionatore.Re();
        Assert.Equal(cl.posizionePugnoRe.position, cl.pugno.position);
        posizionatore.Riposo();
        Assert.Equal(cl.posizionePugnoRiposo.position, cl.pugno.position);
    }
}

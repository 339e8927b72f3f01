/*
 * Drives the UI components through a Partita run, feeding pointer events and mouse state through
 * Motore and stepping frames with the session, then asserting on counters and component state.
 * Each test opens its Partita with using, so Dispose stops the leaderboard server and fails the
 * test if any exception was logged. Buttons are checked for tap, long press, release after
 * leaving, the interactability cooldown, the disabled state and pressing from outside. Panels are
 * checked for appear and disappear timing, the king's Touchable for tap, double tap and drag, the
 * curtains for opening speed, and the greyscale and non-drawing image for what they render.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Partita;

public class InterfacciaTest
{
    [Fact]
    public void IlBottoneTappaUnaVoltaIlLungoNonTappaUscireAnnullaEBloccatoIgnora()
    {
        using var p = new Partita();
        // NelMenu saves a player, loads the first scene and returns once the Menu scene is loaded
        // and the curtain has had 0.35 s to lift.
        p.NelMenu();
        int tap = 0, lungo = 0;
        // The button is named "Prova", which is the name the "press" and "hold" commands look up,
        // and its tap callback counts into tap.
        Bottone b = Fabbrica.Pulsante("Prova", Oggetto("Canvas").transform, Vector2.zero, "Prova", () => tap++);
        b.canLongPress = true;
        b.callbackLongPress.AddListener(() => lungo++);
        p.Esegui("press Prova");
        Assert.Equal(1, tap);
        // A 0.8 s hold with canLongPress set fires the long-press listener once and adds no second
        // tap, so the pair goes from (1, 0) to (1, 1).
        p.Esegui("hold Prova 0.8");
        Assert.Equal((1, 1), (tap, lungo));

        // Queued pointer events are only delivered on the next frame. Down, then exit before up,
        // must leave tap at 1, because a release after leaving the button is not a tap.
        Motore.AccodaPuntatore(b.gameObject, TipoPuntatore.Giu);
        p.sessione.Fotogramma();
        Motore.AccodaPuntatore(b.gameObject, TipoPuntatore.Esci);
        Motore.AccodaPuntatore(b.gameObject, TipoPuntatore.Su);
        p.sessione.Fotogramma();
        Assert.Equal(1, tap);

        // With a 0.5 s interactability threshold, the second of two back-to-back presses is
        // dropped (tap 1 → 2, not 3). After waiting 0.6 s the next press counts again.
        b.sogliaIsInteractable = 0.5f;
        p.Esegui("press Prova", "press Prova");
        Assert.Equal(2, tap);
        p.Esegui("wait 0.6", "press Prova");
        Assert.Equal(3, tap);

        // Waiting first lets the cooldown run out, so the ignored presses below are rejected by
        // the disabled state and not by the threshold.
        p.Esegui("wait 0.6");
        b.cambiaColoreSeDisattivato = true;
        b.SetAttivo(false);
        p.Esegui("press Prova");
        Assert.Equal(3, tap);
        p.Esegui("wait 0.6", "press Prova");
        Assert.Equal(3, tap);
        // With cambiaColoreSeDisattivato set, the disabled button shows
        // coloreBackgroundDisattivato, and re-enabling it puts the background back to white.
        Assert.Equal(b.coloreBackgroundDisattivato, b.background.GetComponent<Image>().color);
        b.SetAttivo(true);
        Assert.Equal(Color.white, b.background.GetComponent<Image>().color);

        // With canPressFromOutside, entering with no mouse button held, even for 0.8 s, neither
        // taps nor long-presses. Entering with button 0 held and then releasing counts one tap,
        // giving (4, 1).
        b.canPressFromOutside = true;
        Motore.AccodaPuntatore(b.gameObject, TipoPuntatore.Entra);
        p.Esegui("wait 0.8");
        Assert.Equal((3, 1), (tap, lungo));
        Motore.ImpostaMouse(0, true);
        Motore.AccodaPuntatore(b.gameObject, TipoPuntatore.Entra);
        p.sessione.Fotogramma();
        Motore.ImpostaMouse(0, false);
        p.sessione.Fotogramma();
        Assert.Equal((4, 1), (tap, lungo));
    }

    [Fact]
    public void TransizioniUIAppareColSuoTempoTotaleEScomparendoSiSpegneERimetteLaPosa()
    {
        using var p = new Partita();
        p.NelMenu();
        // The panel's first appearance settles within 0.4 s at anchored position (0, -500), unit
        // scale and full alpha.
        var pannello = Oggetto("Pannello").GetComponent<TransizioniUI>();
        var rect = pannello.GetComponent<RectTransform>();
        p.Aspetta(0.4f);
        Assert.Equal(new Vector2(0, -500), rect.anchoredPosition);
        Assert.Equal(Vector3.one, rect.localScale);
        Assert.Equal(1f, pannello.GetComponent<Image>().color.a);

        // The scale is set to 0.8 while the panel is inactive so that 0.8 is the pose Scompari
        // must restore. It shrinks toward zero (below 0.8 at 0.3 s), and by 0.6 s it has fired its
        // callback once, turned the object off and put the scale back to 0.8.
        pannello.gameObject.SetActive(false);
        rect.localScale = Vector3.one * 0.8f;
        pannello.gameObject.SetActive(true);
        int sparito = 0, apparso = 0;
        pannello.scalaScompari = true;
        pannello.scalaFinaleScompari = Vector3.zero;
        pannello.callbackScompari.AddListener(() => sparito++);
        pannello.callbackAppari.AddListener(() => apparso++);
        pannello.Scompari();
        p.Aspetta(0.3f);
        Assert.True(rect.localScale.x < 0.8f);
        p.Aspetta(0.3f);
        Assert.Equal((1, false), (sparito, pannello.gameObject.activeSelf));
        Assert.Equal(Vector3.one * 0.8f, rect.localScale);

        // Appari jumps to (0, -700) at once, then reaches (0, -500). Its callback has not fired at
        // 0.65 s but has at 0.75 s, which bounds the total appear time.
        pannello.Appari();
        Assert.Equal(new Vector2(0, -700), rect.anchoredPosition);
        p.Aspetta(0.65f);
        Assert.Equal(0, apparso);
        p.Aspetta(0.1f);
        Assert.Equal(1, apparso);
        Assert.Equal(new Vector2(0, -500), rect.anchoredPosition);

        // With onEnable set, Appari on an inactive panel still runs to completion and fires the
        // callback a second time.
        pannello.gameObject.SetActive(false);
        pannello.onEnable = true;
        pannello.Appari();
        p.Aspetta(0.8f);
        Assert.Equal(2, apparso);
    }

    [Fact]
    public void UnClicSulReLoSpaventaPoiTornaNormaleIlDoppioClicEIlTrascinamento()
    {
        using var p = new Partita();
        p.NelMenu();
        var re = Oggetto("Re").GetComponent<RePicchiabile>();
        var tocco = re.GetComponent<Touchable>();
        int doppi = 0, trascinati = 0;
        tocco.onDoubleTap.AddListener(_ => doppi++);
        tocco.onBeginDrag.AddListener(_ => trascinati++);

        // A single click hits the king, swaps the mouth to boccaSpaventata and starts the
        // particles. After 0.6 s the mouth is normal again, and that single click raised no double
        // tap.
        p.Esegui("click");
        Assert.Equal(re.boccaSpaventata, re.bocca.sprite);
        Assert.True(re.particelle.isPlaying);
        p.Esegui("wait 0.6");
        Assert.Equal(re.boccaNormale, re.bocca.sprite);
        Assert.Equal(0, doppi);
        // Two clicks in a row raise exactly one double tap.
        p.Esegui("click", "click");
        Assert.Equal(1, doppi);

        // The 1 s wait separates the drag from the earlier clicks. The mouse is held and moved 20
        // px per frame from x = 540, which must begin one drag. The second onKeep sample is the
        // 540 → 560 step, reported as 20 / Screen.width, so deltas are a fraction of the screen
        // width.
        p.Esegui("wait 1");
        var spostamenti = new System.Collections.Generic.List<float>();
        tocco.onKeep.AddListener(t => spostamenti.Add(t.delta.x));
        Motore.ImpostaMouse(0, true);
        for (int i = 0; i < 10; i++)
        {
            Motore.PosizioneMouse = new Vector3(540 + 20 * i, 960, 0);
            p.sessione.Fotogramma();
        }
        Motore.ImpostaMouse(0, false);
        p.sessione.Fotogramma();
        Assert.Equal(1, trascinati);
        Assert.Equal(20f / Screen.width, spostamenti[1], 4);

        int tap = 0;
        tocco.onTap.AddListener(_ => tap++);
        // With Screen input, a click at (50, 50), away from where the king was clicked, still
        // counts as a tap.
        tocco.tipoInput = Touchable.TipoInput.Screen;
        p.Esegui("wait 1", "click 50 50");
        Assert.Equal(1, tap);
        // With World 2D input and a CircleCollider2D added, only one of the two clicks adds a tap,
        // taking the count from 1 to 2.
        tocco.tipoInput = Touchable.TipoInput.World;
        tocco.tipoInputWorld = Touchable.TipoInputWorld._2D;
        re.gameObject.AddComponent<CircleCollider2D>();
        p.Esegui("wait 1", "click 50 50", "wait 1", "click");
        Assert.Equal(2, tap);
    }

    [Fact]
    public void IlSiparioELeStrisceSiAlzanoColTempoDiApertura()
    {
        using var p = new Partita();
        p.InGioco();
        var sipario = Trova<TransitionManager>();
        var strisce = Trova<TransitionManagerStrisce>();
        // Closing runs at 0.1 and opening at 1. Half a second into the lift, both curtains are
        // still partway: the first drape is below y 6 and the first stripe is wider than 0.5.
        // After 1.1 s the drape rests at y 7 and the stripe's x scale is 0.
        sipario.velocitaChiusura = strisce.velocitaChiusura = 0.1f;
        sipario.velocitaApertura = strisce.velocitaApertura = 1f;
        sipario.CalaSipario();
        strisce.CalaSipario();
        p.Aspetta(0.3f);
        sipario.AlzaSipario();
        strisce.AlzaSipario();
        p.Aspetta(0.5f);
        Assert.True(sipario.tende[0].transform.position.y < 6);
        Assert.True(strisce.tende[0].transform.localScale.x > 0.5f);
        p.Aspetta(0.6f);
        Assert.Equal(7f, sipario.tende[0].transform.position.y, 3);
        Assert.Equal(0f, strisce.tende[0].transform.localScale.x);
    }

    [Fact]
    public void IlGrigioPassaLIntensitaAlMaterialeEAZeroCopiaSoltantoMentreLImmagineVuotaNonDisegna()
    {
        using var p = new Partita();
        ControllerLivello cl = p.InGioco();
        var grigio = cl.telecamera.GetComponent<GreyScale>();
        // At the starting intensity the blit carries no material, that is, a plain copy. At 0.4
        // the blit material's _bwBlend is 0.4.
        p.sessione.Fotogramma();
        Assert.Null(Motore.UltimoBlit.materiale);
        grigio.intensity = 0.4f;
        p.sessione.Fotogramma();
        Assert.Equal(0.4f, Motore.UltimoBlit.materiale.GetFloat("_bwBlend"));

        // Once the game-over menu shows, the NonDrawingImage on Ricomincia builds no vertices,
        // while its Background Image builds 4, one quad.
        GameObject pulsante = Oggetto("Ricomincia");
        cl.menuGameOver.SetActive(true);
        p.sessione.Fotogramma();
        Assert.Equal(0, pulsante.GetComponent<NonDrawingImage>().verticiMesh);
        Assert.Equal(4, pulsante.transform.Find("Background").GetComponent<Image>().verticiMesh);
    }
}

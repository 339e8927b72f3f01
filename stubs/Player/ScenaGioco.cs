// Part of the Player stand-in: the Gioco scene, built in code. Art and sounds are blank
// placeholders; numbers, curves and chances are plain values that make the game playable.
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Fabbrica;

public static partial class Scene
{
    static Keyframe K(float t, float v) => new Keyframe(t, v);

    static void Gioco()
    {
        Camera cam = Telecamera(new Vector3(0, 4, -8), 25, 2.6f);
        cam.gameObject.AddComponent<GreyScale>();
        var cl = Crea("ControllerLivello").AddComponent<ControllerLivello>();
        cl.telecamera = cam;
        cl.percentualeRewardedAd = 0.5f;
        cl.velocitaMinima = 0.12f;
        cl.velocitaMassima = 0.3f;
        cl.curvaAumentoVelocita = Rampa(0, 1);
        cl.aumentoVelocita = Rampa(0, 1);
        cl.coperturaPercentuale = Rampa(0, 0.3f);
        cl.straparlaPercentuale = Rampa(0, 0.3f);
        cl.buioPercentuale = Rampa(0, 0.25f);
        cl.percentualeCampana = Rampa(0.1f, 0.4f);
        cl.bloccoPercentuale = Rampa(0, 1);
        cl.bombaPercentuale = Rampa(0.1f, 0.5f);
        cl.blocchiMassimi = 3;
        cl.bombeMassime = 1;
        cl.cuorePercentuale = 0.3f;
        cl.mazze = Quest();
        cl.curveRotazione = new[]
        {
            Rampa(0, 1),
            new AnimationCurve(K(0, 0), K(1, 1)),
            new AnimationCurve(K(0, 0), K(0.5f, 0.5f), K(1, 1)),
            new AnimationCurve(K(0, 0), K(0.4f, 0.6f), K(0.6f, 0.4f), K(1, 1)),
            new AnimationCurve(K(0, 0), K(0.25f, 0.5f), K(0.5f, 0.25f), K(1, 1)),
        };

        // The table turns; the eight places and the plates on them turn with it.
        GameObject tavolo = Crea("Tavolo");
        cl.scriptRotazione = tavolo.AddComponent<Rotazione>();
        cl.scriptRotazione.tipoRotazione = Rotazione.TipoRotazione.Curva;
        cl.scriptRotazione.timeIndipendent = false;
        cl.pernoRotazione = tavolo.transform;
        cl.posizioniPietanze = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            float angolo = i * 45 * Mathf.PI / 180;
            cl.posizioniPietanze[i] = Crea("Posto" + i, tavolo.transform, new Vector3(-Mathf.Sin(angolo) * 1.5f, 0, -Mathf.Cos(angolo) * 1.5f)).transform;
        }
        cl.containerPietanze = Crea("Pietanze", tavolo.transform);
        var candela = Figura("Candela", tavolo.transform, new Vector3(0, 0.3f, 0)).gameObject.AddComponent<BillboardFeedTheKing>();
        candela.trans = candela.transform;
        candela.parent = tavolo.transform;
        cl.containerSpazzatura = Crea("Spazzatura");
        cl.prefabPietanza = StampoPietanza();

        // The fist, its markers, and the point where a punch meets a plate.
        cl.posizionePugnoRiposo = Crea("PugnoRiposo", null, new Vector3(0, 0.3f, -3.2f)).transform;
        cl.posizionePugnoAttacco = Crea("PugnoAttacco", null, new Vector3(0, 0.3f, -1.6f)).transform;
        cl.posizionePugnoRe = Crea("PugnoRe", null, new Vector3(0, 1.2f, 2.2f)).transform;
        GameObject pugno = Figura("Pugno", null, cl.posizionePugnoRiposo.position).gameObject;
        cl.pugno = pugno.transform;
        cl.mazzaSprite = Figura("Mazza", pugno.transform, new Vector3(0, 0.2f, 0));
        var posizionatore = pugno.AddComponent<PugnoPositionSetter>();
        posizionatore.pugno = pugno.transform;
        posizionatore.riposo = cl.posizionePugnoRiposo;
        posizionatore.attacco = cl.posizionePugnoAttacco;
        posizionatore.re = cl.posizionePugnoRe;
        cl.posizioneTrigger = Crea("Trigger", null, new Vector3(0, 0, -1.5f)).transform;
        cl.raggioTrigger = 0.3f;
        cl.layerMaskCibo = 1 << LivelloCibo;
        cl.velocitaAttacco = 0.1f;
        cl.velocitaRitorno = 0.15f;
        cl.velocitaPugnoRe = 0.2f;
        cl.velocitaCiboInBocca = 0.4f;
        cl.altoparlante = Altoparlante(pugno, Suono("Colpo", 0.2f));

        Re(cl, cam);

        Transform cuori = Crea("Cuori", null, new Vector3(-1.6f, 2.6f, -2)).transform;
        cl.cuoriTrans = new Transform[3];
        for (int i = 0; i < 3; i++) cl.cuoriTrans[i] = Figura("Cuore" + i, cuori, new Vector3(i * 0.5f, 0, 0)).transform;
        cl.curvaCadutaCuore = Rampa(0, 1);

        cl.scrittaPunti = Scritta("Punti", null, new Vector3(1.6f, 2.6f, -2), "0");
        Pulsa(cl.scrittaPunti.gameObject);
        cl.containerCombo = Crea("Combo", null, new Vector3(1.6f, 1.8f, -2), false);
        cl.scrittaCombo = Scritta("ScrittaCombo", cl.containerCombo.transform, Vector3.zero, "0");
        Pulsa(cl.scrittaCombo.gameObject);
        cl.scrittaComboLettere = Scritta("ComboLettere", cl.containerCombo.transform, new Vector3(0, -0.3f, 0), "COMBO");

        cl.posStendardoChiuso = Crea("StendardoChiuso", null, new Vector3(0, 4, -1)).transform;
        cl.posStendardoAperto = Crea("StendardoAperto", null, new Vector3(0, 2.2f, -1)).transform;
        cl.stendardoNewRecord = Figura("StendardoNewRecord", null, new Vector3(0, 4, -1), false).transform;
        Tradotto(Scritta("Scritta", cl.stendardoNewRecord, Vector3.zero, ""), "New record!", "Nuovo record!");
        cl.stendardoQuestCompleta = Figura("StendardoQuestCompleta", null, new Vector3(0, 4, -1), false).transform;
        Tradotto(Scritta("Scritta", cl.stendardoQuestCompleta, Vector3.zero, ""), "New bat unlocked!", "Nuova mazza sbloccata!");

        cl.fumettoGrandeObj = Figura("FumettoGrande", null, new Vector3(0.8f, 2.2f, 1.8f), false).gameObject;
        cl.scrittaFumettoGrande = Crea("ScrittaFumetto", cl.fumettoGrandeObj.transform).AddComponent<TextMeshPro>();
        cl.velocitaComparsaFumetto = 0.2f;
        cl.tempoFumetto = 1.2f;
        cl.velocitaScomparsaFumetto = 0.2f;
        cl.curvaComparsaFumetto = Rampa(0, 1);
        cl.curvaScomparsaFumetto = Rampa(0, 1);

        Ostacoli(cl);
        Suoni(cl);
        Menu(cl);
    }

    static void Pulsa(GameObject go)
    {
        var s = go.AddComponent<Scala>();
        s.isPlaying = false;
        s.curva = Impulso();
        s.scalaFinale = Vector3.one * 1.3f;
        s.velocita = 4;
    }

    /// <summary>The plate prefab: an active template under an inactive holder, both colliders on its root.</summary>
    static GameObject StampoPietanza()
    {
        GameObject stampi = Crea("Stampi", null, Vector3.zero, false);
        GameObject p = Crea("Pietanza", stampi.transform);
        p.layer = LivelloCibo;
        var pz = p.AddComponent<Pietanza>();
        pz.myCollider = p.AddComponent<SphereCollider>();
        pz.myCollider.radius = 0.4f;
        pz.colliderBlocco = p.AddComponent<SphereCollider>();
        pz.colliderBlocco.radius = 0.45f;
        pz.colliderBlocco.enabled = false;
        pz.piatto = Figura("Piatto", p.transform, Vector3.zero).gameObject;
        pz.ciboSprite = Figura("Cibo", p.transform, new Vector3(0, 0.2f, 0));
        pz.ciboTrans = pz.ciboSprite.transform;
        pz.bloccaRotazione = pz.ciboSprite.gameObject.AddComponent<BloccaRotazione>();
        pz.bloccoObj = Figura("Blocco", p.transform, Vector3.zero, false).gameObject;
        pz.bloccoTrans = pz.bloccoObj.transform;
        pz.miccia = Figura("Miccia", p.transform, new Vector3(0, 0.5f, 0), false).gameObject;
        pz.campana = Figura("Campana", p.transform, new Vector3(0, 0.3f, 0), false).gameObject;
        pz.campanaInPezzi = Figura("CampanaInPezzi", p.transform, new Vector3(0, 0.3f, 0), false).gameObject;
        pz.animationCampana = Animatore(pz.campanaInPezzi, Animazione("CampanaSpezzata", 0.5f));
        pz.suonoCampanaRotta = Suono("CampanaRotta", 0.5f);
        pz.spritePietanze = new[] { Immagine("Pollo"), Immagine("Torta"), Immagine("Formaggio"), Immagine("Uva") };
        pz.spriteBomba = Immagine("Bomba");
        pz.spriteCuore = Immagine("CuorePietanza");
        pz.curvaScala = Rampa(0, 1);
        pz.curvaScomparsaPiatto = Rampa(0, 1);
        return p;
    }

    static void Re(ControllerLivello cl, Camera cam)
    {
        GameObject re = Crea("Re", null, new Vector3(0, 1, 2.5f));
        re.AddComponent<BillboardOrtografico>().telecamera = cam.transform;
        cl.posizioneBoccaRe = Crea("BoccaRe", re.transform, new Vector3(0, 0.4f, -0.1f)).transform;
        cl.animazione_Idle = Animazione("Animazione_Re_Idle", 1, WrapMode.Loop);
        cl.animazione_BoccaAperta = Animazione("Animazione_Re_BoccaAperta", 0.6f);
        cl.animazione_Colpito = Animazione("Animazione_Re_Colpito", 0.5f);
        cl.animationRe = Animatore(re, cl.animazione_Idle, cl.animazione_BoccaAperta, cl.animazione_Colpito, Animazione("Animazione_Re_Incazzato", 1, WrapMode.Loop));

        cl.spriteCorpo = Figura("Corpo", re.transform, Vector3.zero);
        var proiezione = cl.spriteCorpo.gameObject.AddComponent<CalcolaProiezioneSprite>();
        proiezione.telecamera = cam.transform;
        proiezione.myTrans = cl.spriteCorpo.transform;
        cl.spriteTesta = Figura("Testa", re.transform, new Vector3(0, 0.5f, -0.05f));
        cl.spriteCorona = Figura("Corona", re.transform, new Vector3(0, 1, -0.05f));
        cl.spriteBavaglio = Figura("Bavaglio", re.transform, new Vector3(0, 0.1f, -0.1f));
        cl.spriteOrecchioDx = Figura("OrecchioDx", re.transform, new Vector3(0.5f, 0.5f, 0));
        cl.spriteOrecchioSx = Figura("OrecchioSx", re.transform, new Vector3(-0.5f, 0.5f, 0));
        cl.spriteBocca = Figura("Bocca", re.transform, new Vector3(0, 0.35f, -0.1f));
        cl.spriteOcchi = new[] { Figura("OcchioDx", re.transform, new Vector3(0.2f, 0.6f, -0.1f)), Figura("OcchioSx", re.transform, new Vector3(-0.2f, 0.6f, -0.1f)) };
        cl.spriteBernoccoloDx = Figura("BernoccoloDx", re.transform, new Vector3(0.3f, 0.9f, -0.1f), false);
        cl.spriteBernoccoloSx = Figura("BernoccoloSx", re.transform, new Vector3(-0.3f, 0.9f, -0.1f), false);
        cl.spriteCerottoDx = Figura("CerottoDx", re.transform, new Vector3(0.35f, 0.4f, -0.1f), false);
        cl.spriteCerottoSx = Figura("CerottoSx", re.transform, new Vector3(-0.35f, 0.4f, -0.1f), false);
        cl.spriteOcchioNeroDx = Figura("OcchioNeroDx", re.transform, new Vector3(0.2f, 0.6f, -0.12f), false);
        cl.spriteOcchioNeroSx = Figura("OcchioNeroSx", re.transform, new Vector3(-0.2f, 0.6f, -0.12f), false);
        cl.bernoccoloDx = cl.spriteBernoccoloDx.gameObject;
        cl.bernoccoloSx = cl.spriteBernoccoloSx.gameObject;
        cl.cerottoDx = cl.spriteCerottoDx.gameObject;
        cl.cerottoSx = cl.spriteCerottoSx.gameObject;
        cl.occhioNeroDx = cl.spriteOcchioNeroDx.gameObject;
        cl.occhioNeroSx = cl.spriteOcchioNeroSx.gameObject;
        cl.incazzatura = Figura("Incazzatura", re.transform, new Vector3(0.4f, 1, -0.1f), false).gameObject;
        cl.coloreBruciato = new Color(0.3f, 0.25f, 0.2f);

        cl.boccaGhigno = Immagine("BoccaGhigno");
        cl.bocca2Vite = Immagine("Bocca2Vite");
        cl.bocca1Vita = Immagine("Bocca1Vita");
        cl.boccaMangia = Immagine("BoccaMangia");
        cl.boccaSpaventato = Immagine("BoccaSpaventato");
        cl.boccaPunto = Immagine("BoccaPunto");
        cl.occhioNormale = Immagine("OcchioNormale");
        cl.occhioSoddisfatto = Immagine("OcchioSoddisfatto");
        cl.occhioChiuso = Immagine("OcchioChiuso");
        cl.occhioSpalancato = Immagine("OcchioSpalancato");
        cl.occhioIncazzato = Immagine("OcchioIncazzato");

        cl.particellaColpito = Crea("ParticellaColpito", re.transform).AddComponent<ParticleSystem>();
        cl.particelleCibo = Crea("ParticelleCibo", re.transform).AddComponent<ParticleSystem>();
        cl.particellaEsplosione = Crea("ParticellaEsplosione", re.transform).AddComponent<ParticleSystem>();
        cl.particelleCuore = Crea("ParticelleCuore", re.transform).AddComponent<ParticleSystem>();
        cl.voceRe = Altoparlante(re, null);
    }

    /// <summary>What the schema may switch on: the cover, the dark with its lantern, the chatter; and the curtains.</summary>
    static void Ostacoli(ControllerLivello cl)
    {
        cl.coperturaObj = Figura("Copertura", null, new Vector3(0, 0.5f, -1.2f), false).gameObject;

        cl.buioObj = Figura("Buio", null, new Vector3(0, 3, -1), false).gameObject;
        var lanterna = cl.buioObj.AddComponent<Lanterna>();
        lanterna.velocitaCambiamento = 2;
        lanterna.materialeBuio = new Material(Shader.Find("Sprites/Buio"));
        lanterna.myAudio = Altoparlante(cl.buioObj, Suono("Cigolio", 0.6f));
        var pendolo = cl.buioObj.AddComponent<Pendolo>();
        pendolo.angolo = 15;
        pendolo.velocita = 0.5f;
        AvantiIndietro(pendolo.curva);
        pendolo.callbackAnimazione.AddListener(lanterna.PlayCigolio);

        cl.straparlaObj = Crea("Straparla", null, new Vector3(0, 2, 1), false);
        var chiacchiere = cl.straparlaObj.AddComponent<Straparla>();
        chiacchiere.fumetti = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            chiacchiere.fumetti[i] = Figura("Chiacchiera" + i, cl.straparlaObj.transform, new Vector3(-1.5f + i, 0.3f * (i % 2), 0)).gameObject;
            Scritta("Bla", chiacchiere.fumetti[i].transform, Vector3.zero, "Bla bla!");
        }
        chiacchiere.velocitaComparsa = chiacchiere.velocitaScomparsa = 0.2f;
        chiacchiere.tempoPermanenza = 1;
        chiacchiere.tempoRiposo = 0.8f;
        chiacchiere.curvaComparsa = Rampa(0, 1);
        chiacchiere.curvaScomparsa = Rampa(0, 1);
        chiacchiere.myAudio = Altoparlante(cl.straparlaObj, Suono("Bla", 0.3f));

        var sipario = Crea("Sipario").AddComponent<TransitionManager>();
        sipario.posChiuso = Crea("SiparioChiuso", sipario.transform, new Vector3(0, 1, -3)).transform;
        sipario.posAlzato = Crea("SiparioAlzato", sipario.transform, new Vector3(0, 7, -3)).transform;
        sipario.tende = new[] { Figura("TendaSx", sipario.transform, new Vector3(-1, 7, -3)).gameObject, Figura("TendaDx", sipario.transform, new Vector3(1, 7, -3)).gameObject };
        sipario.curvaDelayDiscesa = Rampa(0, 0.1f);
        sipario.curvaDelaySalita = Rampa(0, 0.1f);
        sipario.curvaCadutaSingolo = Rampa(0, 1);
        sipario.curvaSalitaSingolo = Rampa(0, 1);
        sipario.velocitaChiusura = sipario.velocitaApertura = 0.4f;
        cl.transitionManager = sipario;
    }

    static void Suoni(ControllerLivello cl)
    {
        cl.suonoComboInterrotta = Suono("ComboInterrotta", 0.5f);
        cl.suonoComboCompletata = Suono("ComboCompletata", 0.5f);
        cl.suonoComboContinuata = Suono("ComboContinuata", 0.3f);
        cl.suonoPugno = Suono("Pugno", 0.3f);
        cl.suonoVoce = Suono("Voce", 0.6f);
        cl.suonoEsplosione = Suono("Esplosione", 1);
        cl.suonoVita = Suono("Vita", 0.5f);
        cl.vociMie = new[] { Suono("Borbottio1", 0.6f), Suono("Borbottio2", 0.8f) };
        cl.scalaDulcimero = new AudioClip[8];
        for (int i = 0; i < 8; i++) cl.scalaDulcimero[i] = Suono("Dulcimero" + i, 0.5f);
    }

    /// <summary>The game-over and second-chance menus.</summary>
    static void Menu(ControllerLivello cl)
    {
        Transform tela = CreaUI("Canvas", null, Vector2.zero, new Vector2(1080, 1920)).transform;
        cl.menuGameOver = CreaUI("MenuGameOver", tela, Vector2.zero, new Vector2(1000, 1400), false);
        Transform menu = cl.menuGameOver.transform;
        cl.fasciaNewRecord = CreaUI("FasciaNewRecord", menu, new Vector2(0, 600), new Vector2(1000, 150), false);
        Tradotto(Testo("Scritta", cl.fasciaNewRecord.transform, Vector2.zero, ""), "New record!", "Nuovo record!");
        Tradotto(Testo("EtichettaPunti", menu, new Vector2(-250, 400), ""), "Points", "Punti");
        cl.scrittaPuntiPerso = Testo("PuntiPerso", menu, new Vector2(250, 400), "0");
        Tradotto(Testo("EtichettaRecord", menu, new Vector2(-250, 250), ""), "Best", "Record");
        cl.scrittaPuntiRecord = Testo("PuntiRecord", menu, new Vector2(250, 250), "0");
        Tradotto(Testo("EtichettaPosizione", menu, new Vector2(-250, 100), ""), "Rank", "Posizione");
        cl.scrittaPosizione = Testo("Posizione", menu, new Vector2(250, 100), "#-");
        cl.containerProssimoPremio = CreaUI("ProssimoPremio", menu, new Vector2(0, -80), new Vector2(900, 150), false);
        Tradotto(Testo("Etichetta", cl.containerProssimoPremio.transform, new Vector2(-150, 0), ""), "Next bat in", "Prossima mazza tra");
        cl.scrittaProssimoPremio = Testo("PuntiProssimoPremio", cl.containerProssimoPremio.transform, new Vector2(300, 0), "");
        Tradotto(Pulsante("Ricomincia", menu, new Vector2(0, -300), "", cl.Ricomincia).foreground.GetComponent<Text>(), "Again", "Ricomincia");
        Tradotto(Pulsante("Home", menu, new Vector2(-250, -500), "", cl.Home).foreground.GetComponent<Text>(), "Home", "Menu");
        Tradotto(Pulsante("Condividi", menu, new Vector2(250, -500), "", cl.Share).foreground.GetComponent<Text>(), "Share", "Condividi");

        cl.menuRewardedAd = CreaUI("MenuRewardedAd", tela, Vector2.zero, new Vector2(900, 700), false);
        Tradotto(Testo("Domanda", cl.menuRewardedAd.transform, new Vector2(0, 200), ""), "Watch a video for one more life?", "Guardi un video per un'altra vita?");
        Tradotto(Pulsante("Si", cl.menuRewardedAd.transform, new Vector2(-220, -150), "", cl.WatchAdYes).foreground.GetComponent<Text>(), "Yes", "Sì");
        Tradotto(Pulsante("No", cl.menuRewardedAd.transform, new Vector2(220, -150), "", cl.WathAdNo).foreground.GetComponent<Text>(), "No", "No");
    }
}

// Part of the Player stand-in: scene files are not written, so each scene's objects are built here
// in code from the game's own classes and registered under the name the game loads.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Fabbrica;

public static partial class Scene
{
    public const string Prima = "Avvio";

    public static void Registra()
    {
        Motore.RegistraScena("Avvio", Avvio);
        Motore.RegistraScena("InserisciNome", InserisciNome);
        Motore.RegistraScena("Menu", Menu);
        Motore.RegistraScena("Gioco", Gioco);
        Motore.RegistraScena("QuestList", QuestList);
        Motore.RegistraScena("Leaderboard", Leaderboard);
    }

    static Frase F(string ita, string eng) => new Frase { fraseITA = ita, fraseENG = eng };

    static StringaTradotta T(string nome, string eng, string ita, int resizeITA = 0) =>
        new StringaTradotta { nomeStringa = nome, traduzioneENG = eng, traduzioneITA = ita, resizeITA = resizeITA };

    static void Avvio()
    {
        GameObject radice = Crea("Controller");
        var controller = radice.AddComponent<Controller>();
        controller.id = -1;
        controller.questList = Quest();
        var frasario = radice.AddComponent<Frasario>();
        frasario.frasiPrimoColpo = new[] { F("Ahi! Il mio nobile naso!", "Ouch! My royal nose!"), F("Come osi?!", "How dare you?!") };
        frasario.frasiSecondoColpo = new[] { F("Guardie! GUARDIE!", "Guards! GUARDS!"), F("Ancora uno e ti faccio decapitare!", "One more and off with your head!") };
        frasario.frasiPerso = new[] { F("Basta! Ho ancora fame!", "Enough! I am still hungry!"), F("Cuoco licenziato!", "You are fired, cook!") };
        controller.frasario = frasario;
        var musica = radice.AddComponent<AudioSource>();
        musica.clip = Suono("Musica", 120);
        musica.loop = true;
        controller.backgroundMusic = musica;

        var strisce = Crea("Strisce", radice.transform).AddComponent<TransitionManagerStrisce>();
        strisce.tende = new GameObject[5];
        for (int i = 0; i < 5; i++) strisce.tende[i] = Figura("Striscia" + i, strisce.transform, new Vector3(-2 + i, 0, -5)).gameObject;
        strisce.curvaDelayDiscesa = Rampa(0, 0.1f);
        strisce.curvaDelaySalita = Rampa(0, 0.1f);
        strisce.curvaCadutaSingolo = Rampa(0, 1);
        strisce.curvaSalitaSingolo = Rampa(0, 1);
        strisce.velocitaChiusura = strisce.velocitaApertura = 0.3f;
        controller.transitionManagerStrisce = strisce;
        Crea("EventSystem", radice.transform).AddComponent<EventSystem>();

        Crea("AudioManager").AddComponent<AudioManager>();
        Crea("AdManager").AddComponent<AdManager>();
        Crea("EasyLeaderboard").AddComponent<EasyLeaderboard>();

        var condivisione = Crea("ShareManager").AddComponent<ShareManager>();
        condivisione.subject = "Ho sfamato il re!";
        condivisione.testo = "Riesci a fare di meglio?";
        condivisione.linkAndroid = "https://store.example/android/re-affamato";
        condivisione.linkIOS = "https://store.example/ios/re-affamato";
        condivisione.sharingSet = CreaUI("SharingSet", condivisione.transform, Vector2.zero, new Vector2(1080, 1920), false);
        var pannello = condivisione.sharingSet.AddComponent<SharingSetScript>();
        pannello.scrittaUsername = Testo("Username", pannello.transform, new Vector2(0, 300), "");
        pannello.scrittaScore = Testo("Punteggio", pannello.transform, new Vector2(0, 150), "");

        var traduzioni = Crea("TraduzioniManager").AddComponent<TraduzioniManager>();
        traduzioni.ITA = true;
        traduzioni.stringhe = new[]
        {
            T("Gioca", "Play", "Gioca"),
            T("Mazze", "Bats", "Mazze"),
            T("Classifica", "Leaderboard", "Classifica", 40),
            T("DomandaVota", "Is the king's food to your taste? Rate us!", "Il cibo del re ti piace? Votaci!"),
            T("Vota", "Rate", "Vota"),
            T("Chiudi", "Later", "Dopo"),
            T("DomandaEsci", "Leave the king hungry?", "Lasci il re a digiuno?"),
            T("Esci", "Quit", "Esci"),
            T("Annulla", "Stay", "Resta"),
        };
    }

    static void InserisciNome()
    {
        Transform tela = Schermata();
        var gestore = Crea("GestoreTastiera").AddComponent<GestoreTastiera>();
        gestore.sceneChanger = gestore.gameObject.AddComponent<SceneChanger>();

        gestore.fumettoIstruzioni = CreaUI("FumettoIstruzioni", tela, new Vector2(0, 500), new Vector2(800, 300));
        Tradotto(Testo("Istruzioni", gestore.fumettoIstruzioni.transform, Vector2.zero, ""), "Who dares to cook for me? Your name!", "Chi osa cucinare per me? Il tuo nome!");

        gestore.inputField = CreaUI("InputField", tela, new Vector2(0, 100), new Vector2(800, 120)).AddComponent<InputField>();
        gestore.inputField.onValueChanged.AddListener(gestore.ValidateInput);

        gestore.bottone = Pulsante("Conferma", tela, new Vector2(0, -150), "OK", gestore.SalvaNome);
        gestore.bottone.attivo = false;
        gestore.bottone.cambiaColoreSeDisattivato = true;
        gestore.bottone.coloreBackgroundDisattivato = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        gestore.bottone.coloreForegroundDisattivato = new Color(0.5f, 0.5f, 0.5f, 1f);
        gestore.scalaScript = gestore.bottone.gameObject.AddComponent<Scala>();
        gestore.scalaScript.curva = Impulso();
        gestore.scalaScript.velocita = 1.5f;
        gestore.scalaScript.enabled = false;

        gestore.fumettoInsulto = CreaUI("FumettoInsulto", tela, new Vector2(0, 500), new Vector2(800, 300), false);
        gestore.scrittaInsulto = Testo("ScrittaInsulto", gestore.fumettoInsulto.transform, Vector2.zero, "");
    }

    static void Menu()
    {
        Transform tela = Schermata();
        var scene = Crea("SceneChanger").AddComponent<SceneChanger>();

        var titolo = Testo("Titolo", tela, new Vector2(0, 800), "");
        Tradotto(titolo, "The king is hungry", "Il re ha fame").resizeITA = 60;
        var pulsa = titolo.gameObject.AddComponent<Scala>();
        pulsa.curva = Impulso();
        pulsa.velocita = 0.5f;

        var pannello = CreaUI("Pannello", tela, new Vector2(0, -500), new Vector2(900, 700));
        pannello.AddComponent<Image>();
        var entrata = pannello.AddComponent<TransizioniUI>();
        entrata.scalaAppari = entrata.opacitaAppari = entrata.movimentoAppari = true;
        entrata.scalaInizialeAppari = Vector3.zero;
        entrata.opacitaInizialeAppari = 0;
        entrata.vettoreMovimentoAppari = new Vector2(0, 200);
        entrata.delayMovimentoAppari = 0.2f;
        entrata.tempoMovimentoAppari = 0.3f;
        Pulsante("Gioca", pannello.transform, new Vector2(0, 200), "Gioca", () => scene.CambiaScena("Gioco"), "Gioca");
        Pulsante("Quest", pannello.transform, new Vector2(0, 0), "Mazze", () => scene.CambiaScena("QuestList"), "Mazze");
        Pulsante("Leaderboard", pannello.transform, new Vector2(0, -200), "Classifica", () => scene.CambiaScena("Leaderboard"), "Classifica");

        GameObject re = Crea("Re", null, new Vector3(0, 0, 0));
        re.layer = LivelloRe;
        re.AddComponent<SphereCollider>().radius = 1.5f;
        var picchiabile = re.AddComponent<RePicchiabile>();
        picchiabile.animazione_Idle = Animazione("Animazione_Re_Idle", 1, WrapMode.Loop);
        picchiabile.animazione_Colpito = Animazione("Animazione_Re_Colpito", 0.5f);
        picchiabile.animationRe = Animatore(re, picchiabile.animazione_Idle, picchiabile.animazione_Colpito);
        picchiabile.particelle = Crea("Particelle", re.transform).AddComponent<ParticleSystem>();
        picchiabile.suonoPicchio = Suono("Picchio", 0.3f);
        Figura("Corpo", re.transform, Vector3.zero);
        picchiabile.occhioDx = Figura("OcchioDx", re.transform, new Vector3(0.3f, 0.5f, -0.1f));
        picchiabile.occhioSx = Figura("OcchioSx", re.transform, new Vector3(-0.3f, 0.5f, -0.1f));
        picchiabile.bocca = Figura("Bocca", re.transform, new Vector3(0, 0, -0.1f));
        picchiabile.occhioNormale = picchiabile.occhioDx.sprite;
        picchiabile.occhioSpaventato = Immagine("OcchioSpaventato");
        picchiabile.boccaNormale = picchiabile.bocca.sprite;
        picchiabile.boccaSpaventata = Immagine("BoccaSpaventata");
        var tocco = re.AddComponent<Touchable>();
        tocco.layerMask = 1 << LivelloRe;
        tocco.onTap.AddListener(_ => picchiabile.Picchia());

        var voto = Crea("RateApp").AddComponent<RateApp>();
        voto.linkAndroid = "https://store.example/android/re-affamato";
        voto.linkIOS = "https://store.example/ios/re-affamato";
        voto.menuRate = CreaUI("MenuRate", tela, Vector2.zero, new Vector2(900, 600), false);
        Testo("Domanda", voto.menuRate.transform, new Vector2(0, 150), "", "DomandaVota");
        Pulsante("Vota", voto.menuRate.transform, new Vector2(-220, -150), "Vota", voto.Rate, "Vota");
        Pulsante("Chiudi", voto.menuRate.transform, new Vector2(220, -150), "Chiudi", () => voto.menuRate.SetActive(false), "Chiudi");

        var uscita = Crea("GestoreEsciDalGioco").AddComponent<GestoreEsciDalGioco>();
        uscita.menuEsci = CreaUI("MenuEsci", tela, Vector2.zero, new Vector2(900, 600), false);
        Testo("Domanda", uscita.menuEsci.transform, new Vector2(0, 150), "", "DomandaEsci");
        Pulsante("Esci", uscita.menuEsci.transform, new Vector2(-220, -150), "Esci", uscita.Esci, "Esci");
        Pulsante("Annulla", uscita.menuEsci.transform, new Vector2(220, -150), "Annulla", uscita.EsciMenuEsci, "Annulla");

        var nuvola = Figura("Nuvola", null, new Vector3(-3, 4, 2)).gameObject.AddComponent<Muovi>();
        nuvola.vettoreMovimento = new Vector3(6, 0, 0);
        nuvola.velocita = 0.05f;
        AvantiIndietro(nuvola.curva);
        var stendardo = Figura("Stendardo", null, new Vector3(3, 3, 1)).gameObject.AddComponent<Pendolo>();
        stendardo.angolo = 8;
        stendardo.velocita = 0.4f;
        AvantiIndietro(stendardo.curva);
        Figura("Sole", null, new Vector3(-3, 6, 3)).gameObject.AddComponent<Rotazione>().rotazione = new Vector3(0, 0, 0.3f);
        var stella = Figura("Stella", null, new Vector3(3, 6, 3)).gameObject.AddComponent<Scala>();
        stella.curva = Impulso();
        stella.velocita = 0.8f;
        Figura("GrigliaEditor", null, Vector3.zero).gameObject.AddComponent<Disable>();
    }

    static void QuestList()
    {
        Transform tela = Schermata();
        var gestore = Crea("GestoreQuest").AddComponent<GestoreQuest>();
        gestore.scrittaPunteggioGlobale = Testo("PunteggioGlobale", tela, new Vector2(0, 850), "0");
        gestore.container = CreaUI("Contenitore", tela, new Vector2(0, 700), new Vector2(1000, 1000)).transform;
        gestore.distanzaBadge = 20;

        Bottone tasto = Pulsante("QuestCard", tela, Vector2.zero, "", null);
        GameObject riga = tasto.gameObject;
        riga.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 220);
        var carta = riga.AddComponent<QuestCard>();
        tasto.callbackTap.AddListener(carta.Premi);
        carta.sfondo = tasto.background.GetComponent<Image>();
        carta.frame = CreaUI("Cornice", riga.transform, Vector2.zero, new Vector2(900, 220)).AddComponent<Image>();
        carta.thumbnail = CreaUI("Miniatura", riga.transform, new Vector2(-350, 0), new Vector2(180, 180)).AddComponent<Image>();
        carta.scrittaNome = Testo("Nome", riga.transform, new Vector2(50, 50), "");
        carta.scrittaDescrizione = Testo("Descrizione", riga.transform, new Vector2(50, -50), "");
        carta.scrittaTradotta = Testo("PuntiDaFare", riga.transform, new Vector2(250, -50), "").gameObject;
        Tradotto(carta.scrittaTradotta.GetComponent<Text>(), "points to beat", "punti da superare");
        carta.sigillo = CreaUI("Sigillo", riga.transform, new Vector2(350, 0), new Vector2(120, 120));
        carta.sigillo.AddComponent<Image>().sprite = Immagine("Sigillo");
        carta.selettore = CreaUI("Selettore", riga.transform, Vector2.zero, new Vector2(920, 240)).transform;
        carta.selettore.localScale = new Vector3(1, 0, 1);
        carta.coloreSfondoAttivo = new Color(1f, 0.9f, 0.6f);
        carta.coloreSfondoDisattivo = new Color(0.4f, 0.4f, 0.4f);
        carta.coloreFrameAttivo = new Color(0.8f, 0.6f, 0.1f);
        carta.coloreFrameDisattivo = new Color(0.3f, 0.3f, 0.3f);
        carta.coloreMazzaGreyed = new Color(0, 0, 0, 0.6f);
        gestore.prefabBadge = riga;

        Indietro();
    }

    static void Leaderboard()
    {
        Transform tela = Schermata();
        var gestore = Crea("GestoreLeaderboard").AddComponent<GestoreLeaderboard>();
        gestore.scrittaRank = Testo("Rank", tela, new Vector2(0, 850), "");
        gestore.container = CreaUI("Contenitore", tela, new Vector2(0, 700), new Vector2(1000, 1000)).transform;
        gestore.distanzaBadge = 10;

        GameObject riga = CreaUI("BadgeLeaderboard", tela, Vector2.zero, new Vector2(900, 120));
        var badge = riga.AddComponent<BadgeLeaderboard>();
        badge.sfondo = CreaUI("Sfondo", riga.transform, Vector2.zero, new Vector2(900, 120)).AddComponent<Image>();
        badge.selettore = CreaUI("Selettore", riga.transform, new Vector2(-470, 0), new Vector2(40, 120), false);
        badge.scrittaPosizione = Testo("Posizione", riga.transform, new Vector2(-350, 0), "");
        badge.scrittaUsername = Testo("Username", riga.transform, new Vector2(0, 0), "");
        badge.scrittaPunteggio = Testo("Punteggio", riga.transform, new Vector2(350, 0), "");
        badge.coloreTuo = new Color(1f, 0.85f, 0.2f);
        gestore.prefabBadge = riga;

        Indietro();
    }

    /// <summary>A screen's main camera, looking straight ahead, and its canvas.</summary>
    static Transform Schermata()
    {
        Telecamera(new Vector3(0, 0, -10), 0, 5);
        return CreaUI("Canvas", null, Vector2.zero, new Vector2(1080, 1920)).transform;
    }

    /// <summary>Escape (the phone's back key) goes back to the menu.</summary>
    static void Indietro()
    {
        GameObject go = Crea("TastoIndietro");
        var scene = go.AddComponent<SceneChanger>();
        var tasto = go.AddComponent<InputFromKeyboard>();
        tasto.tasto = KeyCode.Escape;
        tasto.callback.AddListener(() => scene.CambiaScena("Menu"));
    }
}

/*
 * Runs one round of a tap-to-punch game. Each table of items sits on a rotating pivot and is
 * rebuilt after it is cleared. A tap sends the fist out: it either hits the nearest item in range
 * or, on a miss, strikes the character, which costs a life. Difficulty is the score divided by
 * puntiConDifficoltaMassima; it feeds animation curves that pick the speed, rotation curve,
 * overlays, bombs, blocks and bell items for each new table. Eating, combos, lives, speech bubbles
 * and facial expressions go through CambiaStato, which stores statoRe and restarts that state's
 * coroutine, while Update reads isTalking and statoRe to flap the mouth. When lives run out, Perso
 * stops input and the running coroutines, then the loss sequence may offer one ad-funded extra
 * life before the game-over menu records the score in the shared Controller, unlocks quests and
 * submits a new best to the leaderboard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class ControllerLivello : MonoBehaviour
{
    /// <summary>
    /// Chance, rolled in PersoCoroutine, of offering the rewarded-ad continue when an ad is ready
    /// and the other conditions hold.
    /// </summary>
    [Range(0, 1)]
    public float percentualeRewardedAd;

    [Header("Variabili")]
    public int dopoQuantePartiteAd = 4;
    /// <summary>
    /// Counts tables, and CambiaSchemaCoroutine increments it before each rebuild. Starting from 0,
    /// the first table is built with schema 0 and the next with 1. GeneraSchema only randomizes
    /// curvaRotazione once schema exceeds 1, so those two tables keep the inspector's
    /// curvaRotazione.
    /// </summary>
    public int schema;
    public int schemaConDifficoltaMassima = 100;
    /// <summary>
    /// Score at which difficolta reaches 1: difficolta = punteggio / this, clamped to 0..1, so 65
    /// points with 130 give 0.5.
    /// </summary>
    public int puntiConDifficoltaMassima = 130;
    [Range(1, 8)]
    public int numPietanze = 8;
    [Range(0, 1)]
    public float difficolta;
    [Range(0.5f, 1.5f)]
    public float velocita;
    public float velocitaMinima;
    public float velocitaMassima;
    public bool copertura;
    public bool buio;
    public bool straparla;
    public bool schemaCuore;
    [Range(0, 8)]
    public int bombeDaMettere;
    [Range(0, 8)]
    public int blocchiDaMettere;
    /// <summary>
    /// Index into curveRotazione, 0 to 4 as chosen in GeneraSchema; it also selects the speed
    /// factor applied there.
    /// </summary>
    public int curvaRotazione;

    [Header("Percentuali")]
    public AnimationCurve curvaAumentoVelocita;
    public AnimationCurve coperturaPercentuale;
    public AnimationCurve straparlaPercentuale;
    public AnimationCurve percentualeCampana;
    public AnimationCurve buioPercentuale;
    public AnimationCurve aumentoVelocita;
    public AnimationCurve bloccoPercentuale;
    public AnimationCurve bombaPercentuale;
    /// <summary>
    /// Multiplied by bloccoPercentuale's value and truncated to give the block count for a table.
    /// </summary>
    public int blocchiMassimi;
    public int bombeMassime;
    /// <summary>
    /// Chance of a heart table, rolled only when two or fewer lives remain.
    /// </summary>
    [Range(0, 1)]
    public float cuorePercentuale;

    [Header("Frasario")]
    public SystemLanguage lingua;
    public Frasario frasario;

    [Header("Mazze")]
    public int mazzaEquipaggiata;
    public Transform mazzaContainer;
    public QuestScriptableObject[] mazze;

    [Header("Angolo globale")]
    public AnimationCurve[] curveRotazione;
    public Transform pugno;
    public Transform pernoRotazione;
    public Rotazione scriptRotazione;
    public GameObject prefabPietanza;
    public Transform[] posizioniPietanze;
    public TransitionManager transitionManager;

    public bool lividiAlternativi;

    /// <summary>
    /// Lives, 0 to 3. Heart index viteRimaste is hidden when a life is lost and index viteRimaste -
    /// 1 is restored when one is gained, so heart i stands for life i + 1.
    /// </summary>
    public int viteRimaste = 3;
    public int punteggio;
    public int puntiCombo;
    public bool canPause;
    /// <summary>
    /// Eight slots, one per posizioniPietanze entry; a slot stays null where GeneraSchema left it
    /// empty.
    /// </summary>
    private GameObject[] pietanzeSulTavolo;

    public GameObject coperturaObj;
    public GameObject buioObj;
    public GameObject straparlaObj;


    //pugno
    public Transform posizionePugnoRiposo;
    public Transform posizionePugnoAttacco;
    public Transform posizionePugnoRe;
    public float velocitaRitorno;
    public float velocitaAttacco;
    public float velocitaPugnoRe;
    public float velocitaCiboInBocca;
    public Transform posizioneTrigger;
    public Transform posizioneBoccaRe;
    public float raggioTrigger;
    public LayerMask layerMaskCibo;
    /// <summary>
    /// Fixed buffer of 3 for the non-allocating overlap query, so at most three colliders are
    /// compared per punch.
    /// </summary>
    private Collider[] oggettiColpiti;
    private Transform oggettoColpito;
    /// <summary>
    /// Gates mouse input in Update; cleared during table changes and after a loss.
    /// </summary>
    public bool canPunch = true;
    /// <summary>
    /// True from the start of a punch until the fist is back at rest; taps in that window only set
    /// inputQueue.
    /// </summary>
    public bool isPunching = false;

    //audio
    public AudioSource altoparlante;

    public GameObject containerSpazzatura;
    public GameObject containerPietanze;

    //vita
    public Transform[] cuoriTrans;
    /// <summary>
    /// Heart start positions, saved in Start because the loss animation moves each heart down.
    /// </summary>
    private Vector3[] posCuoriIniziali;
    /// <summary>
    /// Fade-out coroutine per heart, kept so RicompariCuore can stop it when a life comes back.
    /// </summary>
    private Coroutine[] coroutineScomparsaCuore;
    public AnimationCurve curvaCadutaCuore;

    //punteggio
    public TextMesh scrittaPunti;
    public TextMesh scrittaCombo;
    public TextMesh scrittaComboLettere;
    public GameObject containerCombo;
    private Coroutine coroutineMangiando;
    /// <summary>
    /// Buffers at most one tap: set when a tap arrives mid-punch and consumed by FinePugno.
    /// </summary>
    private bool inputQueue;
    private bool inputGiu;
    private float timerInputQueue;
    /// <summary>
    /// True while the combo counter is showing; ContinuaCombo does nothing without it.
    /// </summary>
    private bool isComboOn;
    /// <summary>
    /// Saved in Start because both combo endings move the counter away from it.
    /// </summary>
    private Vector3 posInizialeScrittaCombo;
    private Coroutine compariScrittaComboCoroutine;
    private Coroutine fineComboCoroutine;
    private Coroutine annullaComboCoroutine;

    // statoRe
    public enum StatoRe { Idle, BoccaAperta, Incazzato, Spaventato }
    public StatoRe statoRe;

    //stendardo
    public enum TipoStendardo { NewRecord, QuestComplete }
    [Header("Stendardi")]
    public Transform stendardoNewRecord;
    public Transform stendardoQuestCompleta;
    public Transform posStendardoChiuso;
    public Transform posStendardoAperto;

    //fumetto
    [Header("Fumetto")]
    public TextMeshPro scrittaFumettoGrande;
    public GameObject fumettoGrandeObj;
    public float velocitaComparsaFumetto;
    public float tempoFumetto;
    public float velocitaScomparsaFumetto;
    public AnimationCurve curvaComparsaFumetto;
    public AnimationCurve curvaScomparsaFumetto;
    public bool isTalking;
    private Coroutine coroutineFumetto;
    public float velocitaTalking = 0.2f;
    /// <summary>
    /// Null when the scene runs without the shared Controller; the Start, weapon, score and
    /// scene-change code checks it first.
    /// </summary>
    private Controller controller;
    private AdManager adManager;
    private EasyLeaderboard leaderboardManager;
    public bool isEating;
    public bool isColpito;
    /// <summary>
    /// Blocks a second table change while one runs; a heart-table hit and the last counting item
    /// eaten can both request one.
    /// </summary>
    private bool isChangingSchema;
    /// <summary>
    /// Items eaten on the current table, compared with numPietanze - nonPietanze to detect a
    /// cleared table.
    /// </summary>
    private int pietanzeLanciate;
    private float timerTalking;
    /// <summary>
    /// Bombs plus blocks on the current table; they do not count toward clearing it.
    /// </summary>
    private int nonPietanze;

    //mesh references
    [Header("Mesh references")]
    public Animation animationRe;
    public ParticleSystem particellaColpito;
    public ParticleSystem particelleCibo;
    public ParticleSystem particellaEsplosione;
    public ParticleSystem particelleCuore;
    public SpriteRenderer spriteBocca;
    public SpriteRenderer[] spriteOcchi;
    public SpriteRenderer spriteOrecchioDx;
    public SpriteRenderer spriteOrecchioSx;
    public SpriteRenderer spriteCorpo;
    public SpriteRenderer spriteBavaglio;
    public SpriteRenderer spriteTesta;
    public SpriteRenderer spriteCorona;
    public SpriteRenderer spriteBernoccoloDx;
    public SpriteRenderer spriteBernoccoloSx;
    public SpriteRenderer spriteCerottoDx;
    public SpriteRenderer spriteCerottoSx;
    public SpriteRenderer spriteOcchioNeroDx;
    public SpriteRenderer spriteOcchioNeroSx;
    public GameObject bernoccoloSx;
    public GameObject bernoccoloDx;
    public GameObject cerottoSx;
    public GameObject cerottoDx;
    public GameObject occhioNeroSx;
    public GameObject occhioNeroDx;
    public GameObject incazzatura;
    public Color coloreBruciato;
    public SpriteRenderer mazzaSprite;
    public Camera telecamera;

    //resources
    [Header("Resources")]
    public Sprite boccaGhigno;
    public Sprite bocca2Vite;
    public Sprite bocca1Vita;
    public Sprite boccaMangia;
    public Sprite boccaSpaventato;
    public Sprite boccaPunto;
    public Sprite occhioNormale;
    public Sprite occhioSoddisfatto;
    public Sprite occhioChiuso;
    public Sprite occhioSpalancato;
    public Sprite occhioIncazzato;

    //animazioni
    [Header("Animazioni")]
    public AnimationClip animazione_BoccaAperta;
    public AnimationClip animazione_Idle;
    public AnimationClip animazione_Colpito;

    //ui
    [Header("UI")]
    public GameObject menuRewardedAd;
    public GameObject menuGameOver;
    public GameObject fasciaNewRecord;
    public GameObject containerProssimoPremio;
    public Text scrittaPuntiPerso;
    public Text scrittaPuntiRecord;
    public Text scrittaPosizione;
    public Text scrittaProssimoPremio;

    //audio
    [Header("Suoni")]
    public AudioSource voceRe;
    public AudioClip suonoComboInterrotta;
    public AudioClip suonoComboCompletata;
    public AudioClip suonoComboContinuata;
    public AudioClip suonoPugno;
    public AudioClip suonoVoce;
    public AudioClip suonoEsplosione;
    public AudioClip suonoVita;
    public AudioClip[] vociMie;
    public AudioClip[] scalaDulcimero;
    /// <summary>
    /// Set on a loss and cleared by the continue; while set, RiprendiRotazione leaves the table
    /// stopped.
    /// </summary>
    public bool perso;

    Coroutine coroutinePunchTelecamera;

    //rewardedAd
    private bool oneMoreShotUsato;

    // Use this for initialization
    void Start()
    {
        // The shared singletons are optional; without Controller, the inspector's frasario, lingua
        // and mazzaEquipaggiata are used.
        if (Controller.instance != null)
        {
            controller = Controller.instance;
            frasario = controller.frasario;
        }

        if (AdManager.instance != null)
        {
            adManager = AdManager.instance;
        }

        if (EasyLeaderboard.instance != null)
        {
            leaderboardManager = EasyLeaderboard.instance;
        }

        if (controller)
        {
            lingua = controller.lingua;
        }

        // Coin flip per round.
        lividiAlternativi = Random.value < 0.5f;

        Application.targetFrameRate = 60;
        oggettiColpiti = new Collider[3];
        // The heart arrays must match cuoriTrans in length, since lives index into them directly.
        posCuoriIniziali = new Vector3[cuoriTrans.Length];
        coroutineScomparsaCuore = new Coroutine[cuoriTrans.Length];
        posInizialeScrittaCombo = scrittaCombo.transform.position;

        for (int i = 0; i < cuoriTrans.Length; i++)
        {
            posCuoriIniziali[i] = cuoriTrans[i].position;
        }

        // The weapon sprite and the first table are set up before the Idle state picks the face
        // from the full life count.
        CaricaMazza();
        GeneraSchema();

        CambiaStato(StatoRe.Idle);
    }

    private void CaricaMazza()
    {
        // With Controller, the equipped index refers to controller.questList; without it, the
        // local mazze array and inspector index are used, so the scene can run on its own.
        if (controller)
        {
            mazzaSprite.sprite = controller.questList[controller.mazzaEquipaggiata].mazza;
        }
        else
        {
            mazzaSprite.sprite = mazze[mazzaEquipaggiata].mazza;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only a left mouse button press starts a punch, and only while canPunch holds; Pugno then
        // decides between punching now and queuing.
        if (Input.GetMouseButtonDown(0) && canPunch)
        {
            Pugno();
        }

        // Mouth flapping: every velocitaTalking seconds the mouth swaps between two sprites, only
        // in Idle or Incazzato, so eating and scared faces are left alone. With 0.2 s that is five
        // swaps a second, until Parla calls StopTalking after 0.7 s.
        if (isTalking)
        {
            if (statoRe == StatoRe.Idle || statoRe == StatoRe.Incazzato)
            {
                timerTalking += Time.deltaTime;
                if (timerTalking > velocitaTalking)
                {
                    timerTalking = 0;
                    if (spriteBocca.sprite == boccaPunto)
                    {
                        spriteBocca.sprite = boccaSpaventato;
                    }
                    else
                    {
                        spriteBocca.sprite = boccaPunto;
                    }
                }
            }
        }
    }

    private Sprite GetSpriteBoccaIdle()
    {
        // Zero lives and any value outside 1..3 fall back to the one-life mouth.
        switch (viteRimaste)
        {
            case 3:
                return boccaGhigno;
            case 2:
                return bocca2Vite;
            case 1:
                return bocca1Vita;
            default:
                return bocca1Vita;
        }
    }

    private void StopTalking()
    {
        isTalking = false;
        voceRe.Stop();

        // Restores the mouth for the current state; in Spaventato the mouth is left as it is.
        if (statoRe == StatoRe.Idle)
        {
            spriteBocca.sprite = GetSpriteBoccaIdle();
        }
        if (statoRe == StatoRe.Incazzato)
        {
            spriteBocca.sprite = boccaPunto;
        }
        if(statoRe == StatoRe.BoccaAperta)
        {
            spriteBocca.sprite = boccaMangia;
        }
    }

    void CambiaSchema()
    {
        // Calls that arrive while a change is running are ignored, so the table advances once.
        if (!isChangingSchema)
        {
            StartCoroutine(CambiaSchemaCoroutine());
        }
    }
    private IEnumerator CambiaSchemaCoroutine()
    {
        schema++;
        isChangingSchema = true;
        canPause = false;
        canPunch = false;
        // As in Perso, a punch queued before this point is dropped, so none lands on the old table.
        inputQueue = false;
        // Checked once at the start, so a combo that reaches 2 later in this wait still gets the 1
        // s pause.
        float aspetta = 1;
        if (puntiCombo >= 2)
        {
            aspetta = 2.15f;
        }
        yield return new WaitForSeconds(aspetta);

        transitionManager.CalaSipario();

        // Realtime waits keep the curtain timing independent of Time.timeScale.
        yield return new WaitForSecondsRealtime(0.5f);

        StartCoroutine(ScompariFumetto());

        // The table is emptied and rebuilt between CalaSipario and AlzaSipario.
        PulisciTavolo();
        GeneraSchema();

        transitionManager.AlzaSipario();

        yield return new WaitForSecondsRealtime(0.2f);
        // Input comes back 0.2 s after the curtain starts rising.
        canPause = true;
        canPunch = true;
        isChangingSchema = false;
    }

    private void FastCambiaSchema()
    {
        // Immediate rebuild with no curtain, no schema increment and no input lock.
        PulisciTavolo();
        GeneraSchema();
    }

    void GeneraSchema()
    {
        // The integer Random.Range excludes its upper bound, so this gives 5 to 8 items.
        numPietanze = Random.Range(5, 9);

        // The cast comes before the division; integer division would give 0 until the score
        // reached the maximum.
        difficolta = (float)punteggio / puntiConDifficoltaMassima;

        difficolta = Mathf.Clamp(difficolta, 0, 1);

        // Example: minimum 0.5, maximum 1.5 and a curve value of 0.6 give 0.5 + 0.6 * 1.0 = 1.1.
        velocita = velocitaMinima + (curvaAumentoVelocita.Evaluate(difficolta) * (velocitaMassima - velocitaMinima));

        // Curve weights by roll: below 0.35 gives curve 0 (35%), then 1 (15%), 2 (15%), 3 (20%)
        // and 4 (15%). For schema 0 and 1 the previous value is kept.
        if (schema > 1)
        {
            float paroxismo = Random.value;

            if (paroxismo < 0.35f)
            {
                curvaRotazione = 0;
            }

            if (paroxismo >= 0.35f && paroxismo < 0.5f)
            {
                curvaRotazione = 1;
            }
            if (paroxismo >= 0.5f && paroxismo < 0.65f)
            {
                curvaRotazione = 2;
            }
            if (paroxismo >= 0.65f && paroxismo < 0.85f)
            {
                curvaRotazione = 3;
            }
            if (paroxismo >= 0.85f)
            {
                curvaRotazione = 4;
            }
        }

        // Reset per table; the pivot angle is zeroed so each table starts from the same
        // orientation.
        pietanzeLanciate = 0;
        pernoRotazione.localEulerAngles = Vector3.zero;

        copertura = Random.value < coperturaPercentuale.Evaluate(difficolta);
        straparla = Random.value < straparlaPercentuale.Evaluate(difficolta);

        buio = Random.value < buioPercentuale.Evaluate(difficolta);

        // When both overlays are rolled, a coin flip may drop copertura, so both appear together
        // only half of those times.
        if (straparla && copertura)
        {
            if (Random.value < 0.5f)
            {
                copertura = false;
            }
        }

        coperturaObj.SetActive(copertura);
        buioObj.SetActive(buio);
        straparlaObj.SetActive(straparla);

        // curveRotazione needs at least five curves, since the roll above can pick index 4.
        scriptRotazione.curvaAnimazione = curveRotazione[curvaRotazione];
        scriptRotazione.rotazione = Vector3.up * velocita;

        // Speed factor by curve: 4 halves the speed, 0 and 1 keep it, and 2 and 3 use 0.8.
        // Example: velocita 1.2 with curve 3 gives a y rotation of 0.96.
        float ritocco = 1;
        if (curvaRotazione == 4)
        {
            ritocco = 0.5f;
        }
        else if (curvaRotazione == 0 || curvaRotazione == 1)
        {

        }
        else
        {
            ritocco = 0.8f;
        }

        scriptRotazione.rotazione *= ritocco;
        scriptRotazione.Aggiorna();

        schemaCuore = false;
        // Heart tables can only come up after at least one life is lost.
        if (viteRimaste <= 2)
        {
            schemaCuore = Random.value < cuorePercentuale;
        }

        if (schemaCuore)
        {
            Debug.Log("SchemaCuore!");
        }

        pietanzeSulTavolo = new GameObject[8];
        bool[] pietanzeSulTavoloBool = new bool[8];
        bool[] pietanzeSchifoloseBool = new bool[8];
        bool[] pietanzeBloccateBool = new bool[8];

        // At most one bomb per table; the cap below would only matter if numPietanze were 1.
        bombeDaMettere = Random.value < bombaPercentuale.Evaluate(difficolta) ? 1 : 0;

        if (bombeDaMettere >= numPietanze)
        {
            bombeDaMettere = numPietanze - 1;
        }

        // Truncated: 0.45 * 5 = 2.25 gives 2 blocks.
        blocchiDaMettere = (int)(bloccoPercentuale.Evaluate(difficolta) * blocchiMassimi);

        // Keeps at least one plain item. Example: 5 items, 1 bomb and a computed 5 blocks become 5
        // - 1 - 1 = 3 blocks, leaving one item to eat.
        if (blocchiDaMettere >= numPietanze - bombeDaMettere)
        {
            blocchiDaMettere = (numPietanze - bombeDaMettere) - 1;
        }

        // CoroutineMangiando treats the table as cleared once numPietanze - nonPietanze items have
        // been eaten.
        nonPietanze = bombeDaMettere + blocchiDaMettere;

        // Rejection sampling: random slots are drawn until numPietanze distinct ones are marked,
        // which ends because numPietanze never exceeds 8.
        int pietanzePiazzate = 0;
        while (pietanzePiazzate != numPietanze)
        {
            int tmp = Random.Range(0, 8);
            if (pietanzeSulTavoloBool[tmp] == false)
            {
                pietanzeSulTavoloBool[tmp] = true;
                pietanzePiazzate++;
            }
        }

        int bombePiazzate = 0;

        // Bombs go only on occupied slots without a bomb; the caps above keep enough such slots
        // free, otherwise this loop and the next could not finish.
        while (bombePiazzate != bombeDaMettere)
        {
            int tmp = Random.Range(0, 8);
            if (pietanzeSulTavoloBool[tmp] == true && pietanzeSchifoloseBool[tmp] == false)
            {
                pietanzeSchifoloseBool[tmp] = true;
                bombePiazzate++;
            }
        }

        int blocchiPiazzati = 0;

        // Blocks go only on occupied slots that hold neither a bomb nor a block.
        while (blocchiPiazzati != blocchiDaMettere)
        {
            int tmp = Random.Range(0, 8);
            if (pietanzeSulTavoloBool[tmp] == true && pietanzeSchifoloseBool[tmp] == false && pietanzeBloccateBool[tmp] == false)
            {
                pietanzeBloccateBool[tmp] = true;
                blocchiPiazzati++;
            }
        }

        // A heart table overrides the rolls: all eight slots are filled, no slot holds a bomb, and
        // every slot except 0 is blocked, so slot 0 holds the only free item.
        if (schemaCuore)
        {
            for (int i = 0; i < pietanzeBloccateBool.Length; i++)
            {
                pietanzeBloccateBool[i] = true;
            }
            pietanzeBloccateBool[0] = false;

            for (int i = 0; i < pietanzeSchifoloseBool.Length; i++)
            {
                pietanzeSchifoloseBool[i] = false;
            }
            for (int i = 0; i < pietanzeSulTavoloBool.Length; i++)
            {
                pietanzeSulTavoloBool[i] = true;
            }
            pietanzeSulTavoloBool[0] = true;
        }

        // Each occupied slot gets an instance parented to containerPietanze, so PulisciTavolo can
        // destroy it later. The last Inizializza argument rolls a bell item only for unblocked
        // items on normal tables.
        for (int i = 0; i < 8; i++)
        {
            if (pietanzeSulTavoloBool[i])
            {
                pietanzeSulTavolo[i] = Instantiate(prefabPietanza, posizioniPietanze[i].position, Quaternion.identity);
                pietanzeSulTavolo[i].transform.SetParent(containerPietanze.transform);
                pietanzeSulTavolo[i].GetComponent<Pietanza>().Inizializza(this, i, posizioneBoccaRe, pietanzeSchifoloseBool[i], schemaCuore, pietanzeBloccateBool[i], (!schemaCuore && !pietanzeBloccateBool[i] && Random.value < percentualeCampana.Evaluate(difficolta)));
            }
        }
    }

    void ControllaSeOggettoColpito()
    {
        // Finds the nearest collider on layerMaskCibo within raggioTrigger of posizioneTrigger;
        // with more than three overlaps, only the first three returned are compared.
        int colpiti = Physics.OverlapSphereNonAlloc(posizioneTrigger.position, raggioTrigger, oggettiColpiti, layerMaskCibo);
        if (colpiti >= 1)
        {
            oggettoColpito = oggettiColpiti[0].GetComponent<Transform>();
            if (colpiti >= 2)
            {
                Transform trans = oggettiColpiti[0].GetComponent<Transform>();
                float distanceTmp = Vector3.Distance(posizioneTrigger.position, trans.position);
                // Linear search for the smallest distance, starting from element 0.
                for (int i = 1; i < colpiti; i++)
                {
                    if (oggettiColpiti[i])
                    {
                        if (Vector3.Distance(posizioneTrigger.position, oggettiColpiti[i].transform.position) < distanceTmp)
                        {
                            trans = oggettiColpiti[i].transform;
                            distanceTmp = Vector3.Distance(posizioneTrigger.position, trans.position);
                        }
                    }
                }
                oggettoColpito = trans;
            }
        }
        else
        {
            // Cleared on a miss, so CoroutineAzionaPugno sees no target.
            oggettoColpito = null;
        }
    }

    public void Pugno()
    {
        // A tap during a punch is buffered rather than dropped, but any number of such taps still
        // queue only one punch.
        if (!isPunching)
        {
            AzionaPugno();
        }
        else
        {
            inputQueue = true;
        }
    }

    void AzionaPugno()
    {
        isPunching = true;
        StartCoroutine(CoroutineAzionaPugno());
    }

    private IEnumerator CoroutineAzionaPugno()
    {
        // The tween and the wait share velocitaAttacco, so the hit test runs when the fist reaches
        // posizionePugnoAttacco.
        LeanTween.move(pugno.gameObject, posizionePugnoAttacco, velocitaAttacco);
        yield return new WaitForSeconds(velocitaAttacco);
        ControllaSeOggettoColpito();
        // Hit: the outward tween is cancelled, the hit goes to the Pietanza if the collider has
        // one, and the fist returns to rest.
        if (oggettoColpito)
        {
            LeanTween.cancel(pugno.gameObject);
            altoparlante.Play();

            // On a heart table, any hit starts the table change.
            if (schemaCuore)
            {
                CambiaSchema();
            }

            if (oggettoColpito.GetComponent<Pietanza>())
            {
                Pietanza pietanza = oggettoColpito.GetComponent<Pietanza>();

                pietanza.Colpito();
            }
            LeanTween.move(pugno.gameObject, posizionePugnoRiposo, velocitaRitorno).setOnComplete(FinePugno);
        }
        else
        {
            // Miss: the fist carries on to posizionePugnoRe, taking twice the attack time, and
            // RitornaPugno handles the consequences when it arrives.
            LeanTween.move(pugno.gameObject, posizionePugnoRe, velocitaAttacco * 2).setOnComplete(RitornaPugno);
        }
    }
    void RitornaPugno()
    {
        // Every miss starts AnnullaCombo, which plays the interrupted-combo sound even when no
        // combo is showing; the Spaventato state then costs a life.
        StartCoroutine(AnnullaCombo());
        CambiaStato(StatoRe.Spaventato);
        PausaRotazione();
        AudioManager.instance.Play(suonoPugno);
        LeanTween.cancel(pugno.gameObject);
        LeanTween.move(pugno.gameObject, posizionePugnoRiposo, velocitaRitorno).setOnComplete(FinePugno);
    }
    void FinePugno()
    {
        // Runs when the fist is back at rest on either path. Since isPunching is already false,
        // the queued punch starts at once before the flag is cleared.
        isPunching = false;

        RiprendiRotazione();

        if (inputQueue)
        {
            Pugno();
            inputQueue = false;
        }
    }

    public void PausaRotazione()
    {
        scriptRotazione.isPlaying = false;
    }

    public void RiprendiRotazione()
    {
        // Ignored after a loss; OneMoreShotCoroutine clears perso before calling it.
        if (!perso)
        {
            scriptRotazione.isPlaying = true;
        }
    }

    private IEnumerator CoroutineMangiando()
    {
        // Started by CambiaStato(StatoRe.BoccaAperta), which stops the previous run while isEating
        // holds. A second item eaten before the mouth animation ends restarts this coroutine with
        // puntiCombo still 1, making it 2 and showing the combo; otherwise puntiCombo is reset to
        // 0 at the end.
        isEating = true;

        pietanzeLanciate++;
        puntiCombo++;

        // The table change is requested as soon as the last counting item is eaten, before this
        // item's animation finishes.
        if (pietanzeLanciate >= (numPietanze - nonPietanze))
        {
            CambiaSchema();
        }

        if (puntiCombo == 2)
        {
            compariScrittaComboCoroutine = StartCoroutine(CompariScrittaComboCoroutine());
        }

        if (puntiCombo > 2)
        {
            ContinuaCombo();
        }

        yield return new WaitForSeconds(velocitaCiboInBocca * 0.1f);

        // Single items score at once: AggiornaPunteggio(true) adds (int)(1 * 1.5) = 1 and keeps
        // puntiCombo at 1, so a following item can extend it.
        if (puntiCombo <= 1)
        {
            AggiornaPunteggio(true);
        }
        
        CambiaEspressione();

        PlayAnimazione("Animazione_Re_BoccaAperta");

        // Waits until 0.2 s before the mouth animation ends; an item eaten before then continues
        // the combo.
        yield return new WaitForSeconds(animazione_BoccaAperta.length - 0.2f);
        
        isEating = false;
        
        // Combos of 2 or more are scored by FineCombo rather than here.
        if(puntiCombo >= 2)
        {
            fineComboCoroutine = StartCoroutine(FineCombo());
        }
        else
        {
            puntiCombo = 0;
        }

        CambiaStato(StatoRe.Idle);
    }

    private IEnumerator CompariScrittaComboCoroutine()
    {
        if (isTalking)
        {
            StartCoroutine(ScompariFumetto());
        }

        // Resets the letter alpha, position and scale that AnnullaCombo or FineCombo changed last
        // time, then pops the counter in with an elastic scale.
        scrittaComboLettere.color = Color.white;
        scrittaCombo.transform.position = posInizialeScrittaCombo;
        scrittaCombo.transform.localScale = Vector3.one;
        AudioManager.instance.Play(scalaDulcimero[0]);

        containerCombo.transform.localScale = Vector3.zero;
        scrittaCombo.text = puntiCombo.ToString();
        containerCombo.SetActive(true);
        LeanTween.scale(containerCombo, Vector3.one, 0.8f).setEaseOutElastic();

        isComboOn = true;

        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator AnnullaCombo()
    {
        AudioManager.instance.Play(suonoComboInterrotta, 1, 0, 1, 1);

        if (compariScrittaComboCoroutine != null)
        {
            StopCoroutine(compariScrittaComboCoroutine);
        }

        puntiCombo = 0;
        scrittaCombo.text = puntiCombo.ToString();
        isComboOn = false;
        LeanTween.moveLocalY(scrittaCombo.gameObject, scrittaCombo.transform.localPosition.y - 1, 0.4f).setEase(curvaCadutaCuore);
        // Alpha drops by 8 per second, so from 1 it falls below 0.01 in about 0.12 s while the
        // counter sinks 1 unit over 0.4 s; the container is hidden a further 0.4 s later.
        while (scrittaComboLettere.color.a >= 0.01f)
        {
            scrittaComboLettere.color = new Color(scrittaComboLettere.color.r, scrittaComboLettere.color.g, scrittaComboLettere.color.b, scrittaComboLettere.color.a - (Time.deltaTime * 8));
            yield return 0;
        }

        yield return new WaitForSeconds(0.4f);

        containerCombo.SetActive(false);

        yield return 0;
    }

    void ContinuaCombo()
    {
        if (!isComboOn)
        {
            return;
        }

        Debug.Log("Combo Continuata! >_<");

        // Each further item plays the next step of scalaDulcimero: a combo of 3 plays index 2, so
        // the array needs at least as many clips as the longest combo.
        AudioManager.instance.Play(scalaDulcimero[puntiCombo - 1]);
        scrittaCombo.text = puntiCombo.ToString();
        scrittaCombo.GetComponent<Scala>().PlayOneShot();
    }

    private IEnumerator FineCombo()
    {
        if (compariScrittaComboCoroutine != null)
        {
            StopCoroutine(compariScrittaComboCoroutine);
        }

        AudioManager.instance.Play(suonoComboCompletata);
        isComboOn = false;

        // Same 0.12 s fade; then the counter flies to the score text's height while shrinking over
        // 0.5 s, and only then is the combo added to punteggio.
        while (scrittaComboLettere.color.a >= 0.01f)
        {
            scrittaComboLettere.color = new Color(scrittaComboLettere.color.r, scrittaComboLettere.color.g, scrittaComboLettere.color.b, scrittaComboLettere.color.a - (Time.deltaTime * 8));
            yield return 0;
        }

        LeanTween.moveY(scrittaCombo.gameObject, scrittaPunti.transform.position.y, 0.5f);
        LeanTween.scale(scrittaCombo.gameObject, Vector3.zero, 0.5f);

        yield return new WaitForSeconds(0.5f);

        containerCombo.SetActive(false);

        // Example: a combo of 3 adds (int)(3 * 1.5) = 4 points and resets puntiCombo.
        AggiornaPunteggio(false);
    }

    void AggiornaPunteggio(bool keepCombo = false)
    {

        // Truncation: 1 item gives 1 point, 2 give 3, 4 give 6 and 5 give 7.
        punteggio += (int)(puntiCombo * 1.5f);
        scrittaPunti.text = punteggio.ToString();

        if (!keepCombo)
        {
            puntiCombo = 0;
        }

        scrittaPunti.GetComponent<Scala>().PlayOneShot();

        if (controller && punteggio > controller.bestScore)
        {
            // The banner starts only if inactive; EsciStendardo moves it out without deactivating
            // it, so within this class it plays once per round.
            if (!stendardoNewRecord.gameObject.activeSelf)
            {
                EntraStendardo(stendardoNewRecord);
            }
        }
    }

    private IEnumerator CoroutineSpaventato()
    {
        isColpito = true;
        
        // Any eating in progress is stopped, a combo of 2 or more is cancelled with its animation,
        // and puntiCombo is cleared in every case.
        if (coroutineMangiando != null || isEating)
        {
            StopCoroutine(coroutineMangiando);
        }

        if (puntiCombo > 1)
        {
            annullaComboCoroutine = StartCoroutine(AnnullaCombo());
        }

        puntiCombo = 0;

        // After 0.06 s the life is taken. If it was the last, CheckVite calls Perso, which stops
        // this coroutine, so the phrase and the return to Idle below do not run.
        yield return new WaitForSeconds(0.06f);

        PerdiVita();
        PunchTelecamera();
        CambiaEspressione();
        particellaColpito.Play();
        PlayAnimazione("Animazione_Re_Colpito");

        yield return new WaitForSeconds(animazione_Colpito.length - 0.2f);
        
        // Phrase by remaining lives: 2 or more use PrimoColpo and 1 uses SecondoColpo, each shown
        // after 0.5 s.
        if (viteRimaste >= 2)
        {
            Fumetto(frasario.GetFrase(Frasario.Colpo.PrimoColpo, this), 0.5f, null, null);
        }

        if (viteRimaste == 1)
        {
            Fumetto(frasario.GetFrase(Frasario.Colpo.SecondoColpo, this), 0.5f, null, null);
        }


        isColpito = false;
        CambiaStato(StatoRe.Idle);
    }

    private IEnumerator CoroutineIncazzato()
    {
        // Waits one frame, then sets the angry face and animation and shows the loss phrase with
        // no delay.
        yield return 0;

        CambiaEspressione();

        PlayAnimazione("Animazione_Re_Incazzato", 0.5f);
        Fumetto(frasario.GetFrase(Frasario.Colpo.Perso, this), 0);
    }

    public void CambiaStato(StatoRe stato)
    {
        // statoRe is stored before the switch, so CambiaEspressione and the started coroutines
        // read the new state.
        statoRe = stato;
        switch (statoRe)
        {
            case StatoRe.Idle:
                CambiaEspressione();
                PlayAnimazione("Animazione_Re_Idle", 0.4f);
                break;
            case StatoRe.BoccaAperta:
                // Only one eating and one scared coroutine run at a time; a new request restarts
                // the running one.
                if (isEating)
                {
                    StopCoroutine(coroutineMangiando);
                }
                coroutineMangiando = StartCoroutine(CoroutineMangiando());
                break;
            case StatoRe.Spaventato:
                if (isColpito)
                {
                    StopCoroutine(coroutineSpaventato);
                }
                coroutineSpaventato = StartCoroutine(CoroutineSpaventato());
                break;
            case StatoRe.Incazzato:
                coroutineIncazzato = StartCoroutine(CoroutineIncazzato());
                break;
            default:
                break;
        }
    }

    void CheckVite()
    {
        // Injury overlays build up: 2 lives show cerottoDx, 1 adds bernoccoloSx and 0 adds
        // occhioNeroSx; values outside 0..3 change nothing.
        switch (viteRimaste)
        {
            case 3:
                bernoccoloDx.SetActive(false);
                bernoccoloSx.SetActive(false);
                cerottoDx.SetActive(false);
                cerottoSx.SetActive(false);
                occhioNeroDx.SetActive(false);
                occhioNeroSx.SetActive(false);
                break;
            case 2:
                bernoccoloDx.SetActive(false);
                bernoccoloSx.SetActive(false);
                cerottoDx.SetActive(true);
                cerottoSx.SetActive(false);
                occhioNeroDx.SetActive(false);
                occhioNeroSx.SetActive(false);
                break;
            case 1:
                bernoccoloDx.SetActive(false);
                bernoccoloSx.SetActive(true);
                cerottoDx.SetActive(true);
                cerottoSx.SetActive(false);
                occhioNeroDx.SetActive(false);
                occhioNeroSx.SetActive(false);
                break;
            case 0:
                // Perso only sets flags and starts or stops coroutines, so the overlays below are
                // still set in the same call.
                Perso();
                bernoccoloDx.SetActive(false);
                bernoccoloSx.SetActive(true);
                cerottoDx.SetActive(true);
                cerottoSx.SetActive(false);
                occhioNeroDx.SetActive(false);
                occhioNeroSx.SetActive(true);
                break;
            default:
                break;
        }
    }

    [ContextMenu("CambiaEspressione")]
    void CambiaEspressione()
    {
        // incazzatura is hidden first and re-enabled only for Incazzato, so leaving that state
        // clears it.
        incazzatura.SetActive(false);
        switch (statoRe)
        {
            case StatoRe.Idle:
                spriteBocca.sprite = GetSpriteBoccaIdle();
                spriteOcchi[0].sprite = occhioNormale;
                spriteOcchi[1].sprite = occhioNormale;
                break;
            case StatoRe.BoccaAperta:
                spriteBocca.sprite = boccaMangia;
                spriteOcchi[0].sprite = occhioSoddisfatto;
                spriteOcchi[1].sprite = occhioSoddisfatto;
                break;
            case StatoRe.Spaventato:
                spriteBocca.sprite = boccaSpaventato;
                spriteOcchi[0].sprite = occhioSpalancato;
                spriteOcchi[1].sprite = occhioSpalancato;
                break;
            case StatoRe.Incazzato:
                incazzatura.SetActive(true);
                spriteBocca.sprite = boccaPunto;
                spriteOcchi[0].sprite = occhioIncazzato;
                spriteOcchi[1].sprite = occhioIncazzato;
                break;
            default:
                break;
        }
    }
    void PlayAnimazione(string nomeAnimazione, float velocitaAnimazione = 0.2f)
    {
        // Animation.Stop halts every clip on animationRe, so a clip already playing starts over
        // under the cross-fade instead of continuing; repeated hits replay the hit animation.
        if (animationRe.IsPlaying(nomeAnimazione))
        {
            animationRe.Stop();
        }
        animationRe.CrossFade(nomeAnimazione, velocitaAnimazione);
    }
    public void Fumetto(string frase, float delay = 0, GameObject fumetto = null, TextMeshPro scrittaFumetto = null)
    {
        // One bubble coroutine at a time: a new phrase cancels the running one before starting its
        // own.
        if (coroutineFumetto != null)
        {
            StopCoroutine(coroutineFumetto);
        }

        coroutineFumetto = StartCoroutine(FumettoCoroutine(frase, delay, fumetto, scrittaFumetto));
    }
    private IEnumerator FumettoCoroutine(string frase, float delay, GameObject fumetto = null, TextMeshPro scrittaFumetto = null)
    {
        // Null arguments fall back to the large bubble and its text.
        if (fumetto == null)
        {
            fumetto = fumettoGrandeObj;
        }

        if (scrittaFumetto == null)
        {
            scrittaFumetto = scrittaFumettoGrande;
        }

        yield return new WaitForSeconds(delay);

        // Voice and mouth flapping start here and end after 0.7 s. The bubble stays up for
        // velocitaComparsaFumetto + tempoFumetto, then takes velocitaScomparsaFumetto more to
        // close.
        isTalking = true;
        StartCoroutine(Parla());

        fumetto.transform.localScale = Vector3.zero;
        scrittaFumetto.text = frase;
        fumetto.SetActive(true);
        LeanTween.scale(fumetto, Vector3.one, velocitaComparsaFumetto).setEase(curvaComparsaFumetto);
        yield return new WaitForSeconds(tempoFumetto + velocitaComparsaFumetto);
        LeanTween.scale(fumetto, Vector3.zero, velocitaScomparsaFumetto).setEase(curvaScomparsaFumetto);
        yield return new WaitForSeconds(velocitaScomparsaFumetto);

        fumetto.SetActive(false);
        StopTalking();
    }

    private IEnumerator Parla()
    {
        spriteBocca.sprite = boccaPunto;

        // A voice already playing is not restarted; at 0 lives a random clip plays at pitch 1.1.
        if (!voceRe.isPlaying)
        {
            voceRe.pitch = viteRimaste == 0 ? 1.1f : 1;
            voceRe.clip = vociMie[Random.Range(0, vociMie.Length)];
            voceRe.Play();
        }

        yield return new WaitForSeconds(0.7f);

        StopTalking();
    }

    private IEnumerator ScompariFumetto()
    {
        // Dismisses the bubble early. It stops the bubble coroutine so that coroutine cannot hide
        // the bubble later, then shrinks and hides the large bubble only.
        if (coroutineFumetto != null)
        {
            StopCoroutine(coroutineFumetto);
        }

        LeanTween.scale(fumettoGrandeObj, Vector3.zero, velocitaScomparsaFumetto).setEase(curvaScomparsaFumetto);
        yield return new WaitForSeconds(velocitaScomparsaFumetto);

        fumettoGrandeObj.SetActive(false);
        StopTalking();
    }

    Coroutine coroutineSpaventato;
    Coroutine coroutineIncazzato;

    public void RecuperaVita()
    {
        // The effects play even at 3 lives; the count and heart change only below 3. Example: 2
        // lives become 3 and heart index 2 reappears.
        particelleCuore.Play();
        AudioManager.instance.Play(suonoVita);
        if (viteRimaste < 3)
        {
            viteRimaste++;
            RicompariCuore(viteRimaste - 1);
            CheckVite();
        }
    }

    [ContextMenu("PulisciTavolo")]
    public void PulisciTavolo()
    {
        // Destroy takes effect at the end of the frame, so the old children still exist when
        // GeneraSchema adds new ones right after.
        foreach (Transform child in containerSpazzatura.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in containerPietanze.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private IEnumerator ScompariCuoreCoroutine(int cuore)
    {
        float velocitaFadeOutCuore = 2;

        var myCuore = cuoriTrans[cuore];
        var myCuoreSpriteRenderer = myCuore.gameObject.GetComponent<SpriteRenderer>();

        // The heart drops 1 unit over 0.5 s while alpha falls by 2 per second, about 0.5 s from
        // full opacity; the loop runs until alpha is below 0, then the heart is deactivated.
        LeanTween.moveLocalY(myCuore.gameObject, myCuore.localPosition.y - 1, 0.5f).setEase(curvaCadutaCuore);
        while (myCuoreSpriteRenderer.color.a >= 0)
        {
            myCuoreSpriteRenderer.color = new Color(myCuoreSpriteRenderer.color.r, myCuoreSpriteRenderer.color.g, myCuoreSpriteRenderer.color.b, myCuoreSpriteRenderer.color.a - (velocitaFadeOutCuore * Time.deltaTime));

            yield return 0;
        }

        
        
        cuoriTrans[cuore].gameObject.SetActive(false);
    }

    private void RicompariCuore(int cuore)
    {
        // Undoes ScompariCuoreCoroutine: stops it if it is still fading, restores the colour and
        // the position saved in Start, and pops the heart in from zero scale.
        StopCoroutine(coroutineScomparsaCuore[cuore]);
        cuoriTrans[cuore].gameObject.GetComponent<SpriteRenderer>().color = Color.white;
        cuoriTrans[cuore].position = posCuoriIniziali[cuore];
        cuoriTrans[cuore].localScale = Vector3.zero;
        cuoriTrans[cuore].gameObject.SetActive(true);

        LeanTween.scale(cuoriTrans[cuore].gameObject, Vector3.one, 0.8f).setEaseOutElastic();
    }

    void EntraStendardo(Transform stendardo, float tempo = 2)
    {
        // Snaps to the closed height and cancels earlier tweens, so every entry starts from the
        // same place with a single move.
        stendardo.position = new Vector3(stendardo.position.x, posStendardoChiuso.position.y, stendardo.position.z);
        stendardo.gameObject.SetActive(true);
        LeanTween.cancel(stendardo.gameObject);
        // After tempo seconds the banner goes to EsciStendardo, which waits 1 s and then takes 1 s
        // to close, about tempo + 2 s in all.
        LeanTween.moveY(stendardo.gameObject, posStendardoAperto.position.y, tempo).setEaseOutElastic().setOnComplete(EsciStendardo, stendardo);

    }

    void EsciStendardo(object stendardo)
    {
        // The argument is the banner Transform passed through setOnComplete.
        Transform stendardoTrans = stendardo as Transform;

        LeanTween.moveY(stendardoTrans.gameObject, posStendardoChiuso.position.y, 1).setDelay(1).setEaseInBack();
    }

    public void Esplodi()
    {
        StartCoroutine(CoroutineEsplodi());
    }

    private IEnumerator CoroutineEsplodi()
    {
        AudioManager.instance.Play(suonoEsplosione);
        particellaEsplosione.Play();
        // Removes every remaining life in one frame. Each PerdiVita starts a heart fade, and the
        // last one reaches 0, so CheckVite calls Perso; the burnt colour follows 0.2 s later.
        while (viteRimaste > 0)
        {
            PerdiVita();
        }
        yield return new WaitForSeconds(0.2f);
        Bruciacchiato();
    }

    public void Perso()
    {
        // Blocks input and rotation at once and stops the eating and scared coroutines so they
        // cannot change the face or score during the loss sequence.
        perso = true;
        canPause = false;
        canPunch = false;
        inputQueue = false;
        straparlaObj.SetActive(false);
        PausaRotazione();
        if (coroutineSpaventato != null)
        {
            StopCoroutine(coroutineSpaventato);
        }

        if (coroutineMangiando != null)
        {
            StopCoroutine(coroutineMangiando);
        }

        StartCoroutine(PersoCoroutine());
    }

    private IEnumerator PersoCoroutine()
    {
        // Sequence: 0.5 s, then the angry state with its phrase, 3 s, curtain down, 0.5 s, then
        // the menus.
        yield return new WaitForSeconds(0.5f);

        CambiaStato(StatoRe.Incazzato);

        yield return new WaitForSeconds(3);
        
        transitionManager.CalaSipario();

        yield return new WaitForSeconds(0.5f);

        // The continue offer needs an AdManager, more than 40 points, an unused continue, a ready
        // rewarded ad and a roll below percentualeRewardedAd. Example: 55 points, ad ready,
        // percentuale 0.3 and a roll of 0.2 show the offer; a roll of 0.5 falls through to the
        // interstitial check and the game-over menu.
        if (adManager && punteggio > 40 && !oneMoreShotUsato)
        {
            if (adManager.CheckRewardedAd() && Random.value < percentualeRewardedAd)
            {
                EntraMenuRewarded();
            }
            else
            {
                if (!oneMoreShotUsato)
                {
                    if (adManager)
                    {
                        // Interstitial only when controller.accensioni exceeds 3 and
                        // controller.partiteDallAccensione has reached dopoQuantePartiteAd.
                        if (controller.accensioni > 3 && controller.partiteDallAccensione >= dopoQuantePartiteAd)
                        {
                            adManager.ShowAd();
                            controller.partiteDallAccensione = 0;
                        }
                    }
                }
                
                EntraMenuPerso();
            }
        }
        else
        {
            // The same interstitial rule applies when no continue can be offered; after a used
            // continue, no interstitial is shown.
            if (!oneMoreShotUsato)
            {

                if (adManager)
                {
                    if (controller.accensioni > 3 && controller.partiteDallAccensione >= dopoQuantePartiteAd)
                    {
                        adManager.ShowAd();
                        controller.partiteDallAccensione = 0;
                    }
                }
            }
            
            EntraMenuPerso();
        }
    }

    public void Bruciacchiato()
    {
        // Tints the head, body, ears, crown, bib and injury overlays with coloreBruciato;
        // RipulisciBruciatura sets the same sprites back to white.
        spriteOrecchioDx.color = coloreBruciato;
        spriteOrecchioSx.color = coloreBruciato;
        spriteTesta.color = coloreBruciato;
        spriteCorpo.color = coloreBruciato;
        spriteCorona.color = coloreBruciato;
        spriteBavaglio.color = coloreBruciato;

        spriteBernoccoloDx.color = coloreBruciato;
        spriteBernoccoloSx.color = coloreBruciato;
        spriteCerottoDx.color = coloreBruciato;
        spriteCerottoSx.color = coloreBruciato;
        spriteOcchioNeroDx.color = coloreBruciato;
        spriteOcchioNeroSx.color = coloreBruciato;
    }

    public void RipulisciBruciatura()
    {
        spriteOrecchioDx.color = Color.white;
        spriteOrecchioSx.color = Color.white;
        spriteTesta.color = Color.white;
        spriteCorpo.color = Color.white;
        spriteCorona.color = Color.white;
        spriteBavaglio.color = Color.white;

        spriteBernoccoloDx.color = Color.white;
        spriteBernoccoloSx.color = Color.white;
        spriteCerottoDx.color = Color.white;
        spriteCerottoSx.color = Color.white;
        spriteOcchioNeroDx.color = Color.white;
        spriteOcchioNeroSx.color = Color.white;
    }

    public void OneMoreShot()
    {
        StartCoroutine(OneMoreShotCoroutine());
    }

    private IEnumerator OneMoreShotCoroutine()
    {
        // Marking the continue used first sends the next loss straight to the interstitial check
        // and the game-over menu.
        oneMoreShotUsato = true;
        transitionManager.AlzaSipario();
        EsciMenuPerso();
        EsciMenuRewarded();
        RipulisciBruciatura();
        // perso has to be false before RiprendiRotazione, or the table stays stopped.
        perso = false;
        RiprendiRotazione();
        CambiaStato(StatoRe.Idle);
        // Restores one life: from 0, heart index 0 reappears and CheckVite shows the one-life
        // overlays.
        RecuperaVita();

        yield return new WaitForSecondsRealtime(1);

        canPause = true;
        canPunch = true;
    }

    public void EntraMenuRewarded()
    {
        menuRewardedAd.SetActive(true);
    }

    public void EsciMenuRewarded()
    {
        menuRewardedAd.SetActive(false);
    }

    public void EntraMenuPerso()
    {
        // The record text is written before the update below, so it shows the best score as it was
        // before this round.
        scrittaPuntiPerso.text = punteggio.ToString();
        scrittaPuntiRecord.text = controller.bestScore.ToString();

        // The score is stored and added to the global total before the best-score check.
        controller.lastScore = punteggio;
        controller.AumentaPunteggioGlobale(punteggio);

        // New best: it is stored, the new-record strip is shown and the score is submitted; on
        // success OnSubmitScore asks for the rank and ScriviPosizione writes it, for example #12.
        if (punteggio > controller.bestScore)
        {
            controller.SetBestScore(punteggio);
            fasciaNewRecord.SetActive(true);
            leaderboardManager.SubmitScore(controller.id, controller.bestScore, OnSubmitScore);
        }

        // Snapshot of the quest flags before SbloccaQuests; any flag that changes shows the quest
        // banner for 4 s, once even if several quests complete.
        bool[] questCompletateTmp = new bool[controller.questCompletate.Length];

        for (int i = 0; i < questCompletateTmp.Length; i++)
        {
            questCompletateTmp[i] = controller.questCompletate[i];
        }

        controller.SbloccaQuests();

        for (int i = 0; i < questCompletateTmp.Length; i++)
        {
            if (questCompletateTmp[i] != controller.questCompletate[i])
            {
                Debug.Log("nuovaMazza");
                EntraStendardo(stendardoQuestCompleta, 4);
                break;

            }
        }

        // While the last quest is still open, shows the points needed for the first open quest: a
        // target of 500 with 320 global points gives 180.
        if (!controller.questCompletate[controller.questCompletate.Length - 1])
        {
            containerProssimoPremio.SetActive(true);

            int questTarget = 0;

            for (int i = 0; i < controller.questCompletate.Length; i++)
            {
                if (!controller.questCompletate[i])
                {
                    questTarget = i;
                    break;
                }
            }

            int puntiAncoraPerGuadagnare = (controller.questList[questTarget].condizioniVittoria.punteggioDaSuperare - controller.punteggioGlobale);

            scrittaProssimoPremio.text = puntiAncoraPerGuadagnare.ToString();
        }

        menuGameOver.SetActive(true);
    }

    public void OnSubmitScore()
    {
        leaderboardManager.GetPosition(controller.id, ScriviPosizione);
    }

    public void ScriviPosizione(int pos)
    {
        scrittaPosizione.text = "#" + pos.ToString();
    }

    public void EsciMenuPerso()
    {
        menuGameOver.SetActive(false);
    }

    public void PerdiVita()
    {
        // The count never drops below 0, and the heart at the new count fades, so 3 lives becoming
        // 2 hides heart index 2; CheckVite then updates the overlays.
        if (viteRimaste > 0)
        {
            viteRimaste--;
        }

        coroutineScomparsaCuore[viteRimaste] = StartCoroutine(ScompariCuoreCoroutine(viteRimaste));

        if (viteRimaste < 0)
        {
            viteRimaste = 0;
        }

        CheckVite();

    }

    public void PunchTelecamera()
    {
        // A new hit restarts the zoom from 2.8 instead of stacking with the running one.
        if (coroutinePunchTelecamera != null)
        {
            StopCoroutine(coroutinePunchTelecamera);
        }

        coroutinePunchTelecamera = StartCoroutine(CoroutinePunchTelecamera());
    }

    private IEnumerator CoroutinePunchTelecamera()
    {
        // The size jumps to 2.8 and shrinks by 3 per second back to 2.6, about 0.07 s or four
        // frames at 60 fps.
        telecamera.orthographicSize = 2.8f;
        yield return new WaitForSecondsRealtime(Time.deltaTime);
        while (telecamera.orthographicSize > 2.6f)
        {

            telecamera.orthographicSize -= (Time.deltaTime * 3f);

            if (telecamera.orthographicSize < 2.6f)
            {
                telecamera.orthographicSize = 2.6f;
            }

            yield return new WaitForSecondsRealtime(Time.deltaTime);
        }
    }

    public void Ricomincia()
    {
        // Scene changes and sharing go through Controller; without it, these buttons do nothing.
        if (controller)
        {
            controller.CambiaScena("Gioco");
        }
    }

    public void Home()
    {
        if (controller)
        {
            controller.CambiaScena("Menu");
        }
    }

    public void Share()
    {
        if (controller)
        {
            controller.Share();
        }
    }

    public void WatchAdYes()
    {
        if (adManager)
        {
            // OneMoreShot is passed as the reward callback, and the offer menu closes right after
            // the request.
            adManager.ShowRewardedAd(OneMoreShot);
            EsciMenuRewarded();
        }
    }

    public void WathAdNo()
    {
        // Declining goes straight to the game-over menu without the interstitial check.
        EsciMenuRewarded();
        EntraMenuPerso();
    }
}

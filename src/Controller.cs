/*
 * Persistent singleton that survives scene loads, reads saved player data from PlayerPrefs at
 * startup and then opens the menu or the name-entry scene. Scene changes go through CambiaScena,
 * which closes the strip transition, loads the scene and reopens the transition; it drops any
 * request made while a change is running. On each scene load it reacts by name: the menu registers
 * a missing player id, sets the music volume and saves; the game counts a match; the quest list
 * unlocks quests whose conditions hold. Most setters write through at once by calling Salva, which
 * stores every persisted field and flushes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour
{
    //singleton
    public static Controller instance;

    public SystemLanguage lingua;

    //vengono salvati su PlayerPrefs
    [Header("Da Salvare")]
    public string username;
    public int bestScore;
    public int id;
    public int accensioni;
    public int punteggioGlobale;
    public bool hasRated = false;

    //quests
    [Header("Quests")]
    public int mazzaEquipaggiata;
    public bool[] questCompletate;

    public QuestScriptableObject[] questList;

	//transizioni
    [Header("Transizioni")]
    public TransitionManagerStrisce transitionManagerStrisce;
    public TransitionManager transitionManager;

    //altre cose
    [Space]
    public int lastScore;
    /// <summary>
    /// Set for the whole transition, so a second CambiaScena call made during it is dropped, not
    /// queued.
    /// </summary>
    bool isChangingLevel = false;

    public int partiteDallAccensione = 0;

    public Frasario frasario;

    public AudioSource backgroundMusic;

    //per il singleton
    void Awake()
    {
        if (instance == null)            
            instance = this;

        else if (instance != this)       
        {
            // A copy stops here, so only the first instance handles sceneLoaded and saves.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        // Stops the screen from dimming while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    //inizializza cose
    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        lingua = Application.systemLanguage;

        LeanTween.init();

        // Start is a coroutine, so the loading and the first scene change happen 0.1 s of scaled
        // time after startup.
        yield return new WaitForSeconds(0.1f); 

        // The array is sized from questList before loading, and the first quest is always
        // unlocked. Carica replaces the array whenever saved data exists, and lengthens a save
        // that holds fewer quests than questList.
        questCompletate = new bool[questList.Length];
        questCompletate[0] = true;

        Carica();
        // Counts this launch. It is stored on the next Salva, for example when the Menu scene
        // loads.
        accensioni++;
        // A saved username skips the name-entry scene.
        if(!string.IsNullOrEmpty(username)) {
            CambiaScena("Menu");
        } else {
            CambiaScena("InserisciNome");
        }
    }

    //per evitare errori nel trovare oggetti nelle scene
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "Menu":
                PrendiId();
                backgroundMusic.volume = 0.4f;

                // Saves on every menu load, which also stores the incremented launch count.
                Salva();
                break;
            case "Gioco":
                backgroundMusic.volume = 0.2f;
                
                partiteDallAccensione++;
                break;
            case "QuestList":
                SbloccaQuests();
                break;
            default:
                break;
        }
    }

    //chiamato da controller punteggio
    public void SetBestScore(int punt)
    {
        bestScore = punt;
        Salva();
    }

    public void SbloccaQuests()
    {
        // This loop only sets entries to true, so quests already completed stay completed. It
        // indexes questCompletate by questList, which Start and Carica keep at least as long.
        for(int i = 0; i < questList.Length; i++) { 
            if(questList[i].condizioniVittoria.Valide()) {
                questCompletate[i] = true;
            }
        }
        Salva();
    }

    //gestisce coroutines del cambio di scena
    public void CambiaScena(string scena)
    {
        if(!isChangingLevel)
            StartCoroutine(CambiaScenaCoroutine(scena));
    }

    IEnumerator CambiaScenaCoroutine(string scena) 
    {
        isChangingLevel = true;
        transitionManagerStrisce.CalaSipario();
        // Realtime waits keep the transition running when timeScale is 0, and the curtain is
        // closed before the scene is swapped.
        yield return new WaitForSecondsRealtime(transitionManagerStrisce.velocitaChiusura);
        SceneManager.LoadScene(scena);
        transitionManagerStrisce.AlzaSipario();
        yield return new WaitForSecondsRealtime(transitionManagerStrisce.velocitaApertura);
        // Cleared only after the opening time, so requests stay blocked until the curtain is fully
        // up.
        isChangingLevel = false;
    }

    public void PrendiId()
    {
        // An id of -1 is treated as unregistered, and registering needs a username. AssegnaId then
        // stores the returned id and saves it.
        if(id == -1 && !string.IsNullOrEmpty(username))
            EasyLeaderboard.instance.RegistraGiocatore(username, AssegnaId, null);
    }

    public void AssegnaId(int _id) {
        id = _id;
        Salva();
    }

    public void SalvaNome(string nome) {
        username = nome;
        Salva();
    }

    public void AumentaPunteggioGlobale(int pun) {
        // Not saved here; the total is kept on the next Salva.
        punteggioGlobale += pun;
    }

    public void Share() {
        ShareManager.instance.Share();
    }

    //funzioni per salvataggio su phone
    public void Salva() {
        // /\ scrive in memoria
        PlayerPrefs.SetString("username", username);
        PlayerPrefs.SetInt("id", id);
        PlayerPrefs.SetInt("accensioni", accensioni);
        PlayerPrefs.SetInt("bestScore", bestScore);
        PlayerPrefs.SetInt("punteggioGlobale", punteggioGlobale);
        PlayerPrefsX.SetBoolArray("questCompletate", questCompletate);
        PlayerPrefs.SetInt("mazzaEquipaggiata", mazzaEquipaggiata);
        PlayerPrefsX.SetBool("hasRated", hasRated);

        // /\ salva su telefono
        PlayerPrefs.Save();
        Debug.Log("Salvato");
    }

    public void Carica() {
        // username and id keep their current values when no key exists, while the other ints fall
        // back to 0.
        if (PlayerPrefs.HasKey("username")) {
            username = PlayerPrefs.GetString("username");
        }
        if (PlayerPrefs.HasKey("id")) {
            id = PlayerPrefs.GetInt("id");
        }

        accensioni = PlayerPrefs.GetInt("accensioni");
        bestScore = PlayerPrefs.GetInt("bestScore");
        punteggioGlobale = PlayerPrefs.GetInt("punteggioGlobale");
        if(PlayerPrefs.HasKey("questCompletate")) {
            questCompletate = PlayerPrefsX.GetBoolArray("questCompletate");
            // Quests added since that save start locked.
            if (questCompletate.Length < questList.Length)
                System.Array.Resize(ref questCompletate, questList.Length);
        }
        mazzaEquipaggiata = PlayerPrefs.GetInt("mazzaEquipaggiata");
        hasRated = PlayerPrefsX.GetBool("hasRated");

        Debug.Log("Caricato");
    }

    public void Esci()
    {
        Salva();
        Application.Quit();
    }

    public void OnApplicationQuit()
    {
        Salva();
    }

    public void SetRated() {
        hasRated = true;
        Salva();
    }
}

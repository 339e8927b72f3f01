/*
 * Talks to a leaderboard web service. Each leaderboard call starts a coroutine that posts a form
 * with the table name to one PHP script, waits for the reply and reports through optional success
 * and failure callbacks. Each kind of request has its own busy flag, so different kinds can run at
 * once, but a second call of the same kind is dropped while one is pending. Scores, position and
 * registration replies are parsed; the others only report that the request came back. One instance
 * is kept in the static instance field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EasyLeaderboard : MonoBehaviour
{
	public static EasyLeaderboard instance;

	/// <summary>
	/// Base of every leaderboard script address; each coroutine appends its script name.
	/// </summary>
	string urlEasyLeaderboard = "https://games.example/Games/EasyLeaderboard/";

	/// <summary>
	/// Posted as nomeDatabase with every leaderboard request to pick the table; the connection
	/// check doesn't send it.
	/// </summary>
	[Tooltip("Nome della table in PHPadmin")]
	public string nomeDatabase = "EasyLeaderboard_NomeProgetto";

	/// <summary>
	/// Checked only in SubmitScore, before any request: with the default, 1000 is sent and 1001
	/// fails with PunteggioCraccato.
	/// </summary>
	[Header("Opzioni")]
	[Tooltip("Punteggio massimo consentito (anti pirateria)")]
	public int maxAllowedScore = 1000;

	/// <summary>
	/// One flag per kind of request, true from its coroutine's start until after its callbacks have
	/// run; a call made while its flag is set is dropped with no callback at all.
	/// </summary>
	bool isRegisteringGiocatore;
	bool isSubmittingScore;
	bool isGettingPosition;
	bool isGettingScores;
	bool isChangingUsername;
	bool isCheckingConnection;

	/// <summary>
	/// The first instance becomes the shared one and later copies destroy their game object; only a
	/// root object is kept across scene loads.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}

		if (transform.parent == null)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	//
	//===========================================================================
	// CHANGE USERNAME
	//===========================================================================
	//
	public void ChangeUsername(int id, string username, System.Action callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		// The name is posted as given; unlike RegistraGiocatore, there is no empty check.
		if (!isChangingUsername) StartCoroutine(ChangeUsernameCoroutine(id, username, callbackSuccesso, callbackFallimento));
	}

	IEnumerator ChangeUsernameCoroutine(int id, string username, System.Action callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		// Set before the first yield, so it is already true when StartCoroutine returns, and a
		// second call in the same frame is ignored.
		isChangingUsername = true;

		WWWForm form = new WWWForm();
		form.AddField("nomeDatabase", nomeDatabase);
		form.AddField("id", id);
		form.AddField("username", username);

		WWW www = new WWW(urlEasyLeaderboard + "/ChangeUsername.php", form);
		// Resumes once the request has finished, with either an error or a body.
		yield return www;

		// A request error goes to the failure callback as its text, and the body is not read.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("<color='red'>♣ Nome NON cambiato: " + www.error + "</color>");
			if (callbackFallimento != null) callbackFallimento(www.error);
		}
		else if (www.isDone)
		{
			Debug.Log("♣ Nome cambiato!: " + www.text);
			// Success only means the request came back without an error; the body isn't checked.
			if (callbackSuccesso != null) callbackSuccesso();
		}

		// Cleared after the callbacks, so a callback that calls ChangeUsername again is ignored.
		isChangingUsername = false;
	}




	//
	//===========================================================================
	// GET SCORES
	//===========================================================================
	//
	public void GetScores(int giocatoriDaScaricare = 100, System.Action<ClasseRigaLeaderboard[]> callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		// The count is sent as given; nothing here limits how many rows come back.
		if (!isGettingScores) StartCoroutine(GetScoresCoroutine(giocatoriDaScaricare, callbackSuccesso, callbackFallimento));
	}

	IEnumerator GetScoresCoroutine(int giocatoriDaScaricare = 100, System.Action<ClasseRigaLeaderboard[]> callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		isGettingScores = true;

		WWWForm form = new WWWForm();
		form.AddField("nomeDatabase", nomeDatabase);
		form.AddField("giocatoriDaScaricare", giocatoriDaScaricare);


		WWW www = new WWW(urlEasyLeaderboard + "/GetScores.php", form);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("<color='red'>♣ Giocatori NON scaricati:" + www.error + "</color>");
			if (callbackFallimento != null) callbackFallimento(www.error);
		}
		else if (www.isDone)
		{
			Debug.Log("♣ Giocatori Scaricati!: " + www.text);
			// A reply the parser can't read, such as an error page or the empty body of an empty
			// table, is a failure.
			ClasseRigaLeaderboard[] giocatori = null;
			try { giocatori = ParserLeaderboard.GiocatoriScaricati(www.text); }
			catch (System.Exception) { if (callbackFallimento != null) callbackFallimento(www.text); }
			// Success is called only when parsing returned rows; a failed parse has already been
			// reported.
			if (giocatori != null && callbackSuccesso != null) callbackSuccesso(giocatori);
		}

		isGettingScores = false;
	}




	//
	//===========================================================================
	// GET POSITION
	//===========================================================================
	//
	public void GetPosition(int id, System.Action<int> callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		if (!isGettingPosition) StartCoroutine(GetPositionCoroutine(id, callbackSuccesso, callbackFallimento));
	}

	IEnumerator GetPositionCoroutine(int id, System.Action<int> callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		isGettingPosition = true;

		WWWForm form = new WWWForm();
		form.AddField("nomeDatabase", nomeDatabase);
		form.AddField("id", id);

		WWW www = new WWW(urlEasyLeaderboard + "/GetPosition.php", form);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("<color='red'>♣ Posizione NON ritirata:" + www.error + "</color>");
			if (callbackFallimento != null) callbackFallimento(www.error);
		}
		else if (www.isDone)
		{
			Debug.Log("♣ Posizione ritirata!: " + www.text);
			// A reply that is not a number, such as an error page or an empty body, is a failure.
			int posizione;
			if (!int.TryParse(www.text, out posizione)) { if (callbackFallimento != null) callbackFallimento(www.text); }
			else if (callbackSuccesso != null) callbackSuccesso(posizione);
		}

		isGettingPosition = false;
	}




	//
	//===========================================================================
	// SUBMIT SCORE
	//===========================================================================
	//
	public void SubmitScore(int id, int score, System.Action callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		if (score > maxAllowedScore)
		{
			Debug.Log("<color='red'>Punteggio troppo alto. Non caricato</color>");
			if (callbackFallimento != null) callbackFallimento("PunteggioCraccato");
			return;
		}

		// Zero and negative ids fail with IDnull without any request.
		if (id <= 0)
		{
			Debug.Log("<color='red'>ID non definito</color>");
			if (callbackFallimento != null) callbackFallimento("IDnull");
			return;
		}

		// The checks above run even while a submit is pending, so a rejected score always gets its
		// failure callback, while a valid one is then dropped silently.
		if (!isSubmittingScore) StartCoroutine(SubmitScoreCoroutine(id, score, callbackSuccesso, callbackFallimento));
	}

	IEnumerator SubmitScoreCoroutine(int id, int score, System.Action callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{

		isSubmittingScore = true;

		WWWForm form = new WWWForm();
		form.AddField("nomeDatabase", nomeDatabase);
		form.AddField("id", id);
		form.AddField("score", score);

		WWW www = new WWW(urlEasyLeaderboard + "/SubmitScore.php", form);
		yield return www;


		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("<color='red'>♣ Punteggio NON uppato:" + www.error + "</color>");
			if (callbackFallimento != null) callbackFallimento(www.error);
		}
		else if (www.isDone)
		{
			Debug.Log("♣ Punteggio uppato!: " + www.text);
			if (callbackSuccesso != null) callbackSuccesso();
		}

		isSubmittingScore = false;

	}



	//
	//===========================================================================
	// REGISTRA GIOCATORE
	//===========================================================================
	//
	public void RegistraGiocatore(string username, System.Action<int> callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		// Null or empty names fail at once with UsernameVuoto; a name of only spaces passes.
		if (string.IsNullOrEmpty(username))
		{
			Debug.Log("<color='red'>Username vuoto!</color>");
			if (callbackFallimento != null) callbackFallimento("UsernameVuoto");
			return;
		}

		if (!isRegisteringGiocatore) StartCoroutine(RegistraGiocatoreCoroutine(username, callbackSuccesso, callbackFallimento));
	}

	IEnumerator RegistraGiocatoreCoroutine(string username, System.Action<int> callbackSuccesso = null, System.Action<string> callbackFallimento = null)
	{
		isRegisteringGiocatore = true;

		WWWForm form = new WWWForm();
		form.AddField("nomeDatabase", nomeDatabase);
		form.AddField("username", username);

		WWW www = new WWW(urlEasyLeaderboard + "/RegistraGiocatore.php", form);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("<color='red'>♣ Id non ricevuto:" + www.error + "</color>");
			if (callbackFallimento != null) callbackFallimento(www.error);
		}
		else if (www.isDone)
		{
			Debug.Log("♣ ID giocatore: " + www.text);
			// A reply that is not a number, such as an error page or an empty body, is a failure.
			int id;
			if (!int.TryParse(www.text, out id)) { if (callbackFallimento != null) callbackFallimento(www.text); }
			else if (callbackSuccesso != null) callbackSuccesso(id);
		}


		isRegisteringGiocatore = false;
	}

	/// <summary>
	/// callbackRisultato is invoked with no null check, so a caller must pass one.
	/// </summary>
	public void CheckConnection(System.Action<bool> callbackRisultato)
	{
		if (!isCheckingConnection) StartCoroutine(CheckConnectionCoroutine(callbackRisultato));
	}

	IEnumerator CheckConnectionCoroutine(System.Action<bool> callbackRisultato)
	{
		isCheckingConnection = true;
		// A plain GET of a fixed file; any reply without an error counts as connected, whatever
		// its content.
		WWW www = new WWW("https://games.example/Games/ConnectionTest.txt");
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("<color='red'>♣ Connessione a Obvalix assente:" + www.error + "</color>");
			callbackRisultato.Invoke(false);
		}
		else if (www.isDone)
		{
			Debug.Log("♣ Connessione a Zenvetia ok");
			callbackRisultato.Invoke(true);
		}
		isCheckingConnection = false;
	}
}

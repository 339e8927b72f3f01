using UnityEngine;
using System;

[Serializable]
public class StringaTradotta
{
	public string nomeStringa;

	[TextArea]
	public string traduzioneENG;
	public int resizeENG;

	[TextArea]
	[Space(30)]
	public string traduzioneITA;
	public int resizeITA;

	[TextArea]
	[Space(30)]
	public string traduzioneFRE;
	public int resizeFRE;

	[TextArea]
	[Space(30)]
	public string traduzioneGER;
	public int resizeGER;

	[TextArea]
	[Space(30)]
	public string traduzioneESP;
	public int resizeESP;

	//Metodo che restituisce lo string relativo alla lingua attualmente impostata in TraduzioniManager
	public PacchettoTraduzione GetTraduzione()
	{
		switch(TraduzioniManager.instance.lingua)
		{
			// A language whose flag is off breaks out of the switch and falls back to English.
			case SystemLanguage.Italian:
			if(TraduzioniManager.instance.ITA)
			{
				return new PacchettoTraduzione(traduzioneITA, resizeITA);
			}
			break;
			case SystemLanguage.French:
			if(TraduzioniManager.instance.FRE)
			{
				return new PacchettoTraduzione(traduzioneFRE, resizeFRE);
			}
			break;
			case SystemLanguage.German:
			if(TraduzioniManager.instance.GER)
			{
				return new PacchettoTraduzione(traduzioneGER, resizeGER);
			}
			break;
			case SystemLanguage.Spanish:
			if(TraduzioniManager.instance.ESP)
			{
				return new PacchettoTraduzione(traduzioneESP, resizeESP);
			}
			break;
			// Any language without a case, including English, returns English directly.
			default:
			return new PacchettoTraduzione(traduzioneENG, resizeENG);
		}
		//Se la lingua non é disponibile ritorna la versione inglese
		return new PacchettoTraduzione(traduzioneENG, resizeENG);
	}
}

//Essendo Text.FontSize di tipo int definisco una classe di properties che viene
//restituita dal manager completa e lo script child la usa come preferisce
public class PacchettoTraduzione
{
	public string traduzione;
	public int resize;

	/// <summary>
	/// Carries the text together with its font size, so callers can apply both or skip a zero size.
	/// </summary>
	public PacchettoTraduzione(string _traduzione, int _resize)
	{
		traduzione = _traduzione;
		resize = _resize;
	}
}

public class TraduzioniManager : MonoBehaviour
{
	public static TraduzioniManager instance;


	[Header("Traduzioni disponibili")]
	public bool ITA;
	public bool FRE;
	public bool GER;
	public bool ESP;


	[Header("Traduzioni")]
	public StringaTradotta[] stringhe;


	//ONLY FOR DEBUG PURPOSES
	[Header("Deseleziona per Debug")]
	public bool autoPickLanguage = true;
	public SystemLanguage lingua = SystemLanguage.English;


	/// <summary>
	/// The first instance becomes the shared one; later copies destroy their own object.
	/// </summary>
	void Awake()
	{
		if(instance==null)
		{
			instance = this;		
		}
		else if(instance!=this)
		{
			Destroy(gameObject);
		}

		// Only a root object can survive scene loads, so children are not marked.
		if(transform.parent==null)
		{
			DontDestroyOnLoad(gameObject);
		}

		// Untick in the Inspector to test a language by hand through the lingua field.
		if(autoPickLanguage)
		{
			lingua = Application.systemLanguage;
		}

	}

	public PacchettoTraduzione GetTraduzione(string stringa)
	{
		// Matching is exact and case sensitive; the first entry with a matching name wins, so
		// duplicate names shadow later ones.
		for(int i = 0; i<stringhe.Length; i++)
			{
				//Primo check se ha una parola valida
				if( (stringa.Length == stringhe[i].nomeStringa.Length) && stringa.Equals(stringhe[i].nomeStringa))
				{
					return stringhe[i].GetTraduzione();				
				}
			}
		Debug.LogError("Traduzione non disponibile");
		// An unknown name returns an empty entry, whose strings are unset and whose sizes are
		// zero, in the current or fallback language.
		return new StringaTradotta().GetTraduzione();
	}
}

/*
 * Shares a screenshot with a text and a store link. Share shows sharingSet, captures the screen
 * once the frame is drawn, saves a PNG in the temporary cache, hands it to NativeShare and hides
 * sharingSet again. One instance is kept in the static instance field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShareManager : MonoBehaviour
{
	public static ShareManager instance;

	[Header("Titolo")]
	public string subject;
	[Header("Descrizione")]
	public string testo;

	public string linkIOS;
	public string linkAndroid;

	[Header("Oggetto da attivare")]
	public GameObject sharingSet;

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

	public void Share()
	{
		StartCoroutine(TakeSSAndShare());
	}

	private IEnumerator TakeSSAndShare()
	{
		if (sharingSet) { sharingSet.SetActive(true); }
		// Pixels can be read only after the frame has rendered, so the shown sharingSet is in the
		// capture.
		yield return new WaitForEndOfFrame();

		Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		ss.Apply();

		// A fixed name, so each share overwrites the previous image.
		string filePath = System.IO.Path.Combine(Application.temporaryCachePath, "shared img.png");
		System.IO.File.WriteAllBytes(filePath, ss.EncodeToPNG());
		// The screenshot lives on in the file; its texture is freed, so shares don't pile them up.
		Destroy(ss);
		// On other platforms the link stays empty, and the text ends in a space.
		string link = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			link = linkAndroid;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			link = linkIOS;
		}
		new NativeShare().AddFile(filePath)
		.SetSubject(subject).SetText(testo + " " + link)
		.Share();

		if (sharingSet) { sharingSet.SetActive(false); }

	}
}

/*
 * Wraps Unity Ads for the game. Awake initializes the ads SDK with a game ID chosen per platform
 * and keeps one shared instance alive across scene loads. ShowAd and ShowRewardedAd show an ad
 * only when the matching Check method finds it ready and its per-session counter is still under
 * the configured cap. The interstitial count goes up as soon as an ad is shown, but the rewarded
 * count goes up only when the video finishes. CheckConnection starts a coroutine that requests the
 * ad server and then calls the success or failure callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    [Header("Setting")]

    public int adMassimiInUnaSessione = 5;
    /// <summary>
    /// Both caps are compared against counters that start at zero and only go up in this class, so
    /// with a cap of 5 the sixth request in a session is ignored.
    /// </summary>
    public int rewardedAdMassimiInUnaSessione = 5;

    [HideInInspector] public int adMostrati = 0;
    [HideInInspector] private int rewardedAdMostrati = 0;

    protected AdManager()
    {
    }

    private void Awake()
    {
        // Each store build has its own game ID, so only the one for this platform is used: the
        // second is the iOS one.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            Advertisement.Initialize("YOUR_GAME_ID_2");
        else
            Advertisement.Initialize("YOUR_GAME_ID_1");

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        //se è un oggetto a se stante deve essere salvato tra i vari carimenti scena
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public void ShowAd()
    {
        if (CheckAd())
        {
            adMostrati++;
            Advertisement.Show();
        }
    }

    public void ShowRewardedAd(Action callbackSuccesso)
    {
        if (CheckRewardedAd())
        {
            // Only a Finished result counts toward the rewarded cap and runs the callback, so
            // skipped or failed views grant nothing and leave the count unchanged.
            Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = (result) => { switch(result) { case ShowResult.Finished: rewardedAdMostrati++; if (callbackSuccesso != null) callbackSuccesso(); break;case ShowResult.Skipped: break;case ShowResult.Failed: break;} } });
        }
    }

    void HandleShowResult(ShowResult result, Action callbackSuccesso)
    {
        switch (result)
        {
            case ShowResult.Finished:
                rewardedAdMostrati++;
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    public bool CheckAd()
    {
        return Advertisement.IsReady() && adMostrati < adMassimiInUnaSessione;
    }

    public bool CheckRewardedAd()
    {
        return Advertisement.IsReady("rewardedVideo") && rewardedAdMostrati < rewardedAdMassimiInUnaSessione;
    }

    public void CheckConnection(Action callbackSuccesso = null, Action callbackFallimento = null)
    {
        StartCoroutine(CheckConnectionCoroutine(callbackSuccesso, callbackFallimento));
    }

    IEnumerator CheckConnectionCoroutine(Action callbackSuccesso = null, Action callbackFallimento=null)
    {
        WWW www = new WWW("https://adserver.unityads.unity3d.com/");
        yield return www;

        // An empty response body is treated as no connection, and any non-empty body counts as
        // success.
        if (string.IsNullOrEmpty(www.text))
        {
            if (callbackFallimento != null) callbackFallimento();
        }
        else
        {
            if (callbackSuccesso != null) callbackSuccesso();
        }
    }
}

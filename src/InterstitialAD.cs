using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Shows an interstitial between story scenes. Play.FadeIn hands the scene change over to this
/// component, so it loads the next scene once the ad closes, or at once when no ad has loaded.
/// </summary>
public class InterstitialAD : MonoBehaviour
{
    InterstitialAd interstitial;
    public Play play;

    private void Start()
    {
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        // Create an interstitial and load the next scene when it is closed.
        this.interstitial = new InterstitialAd(adUnitId);
        this.interstitial.OnAdClosed += HandleOnAdClosed;

        // Create empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    public void ShowAD()
    {
        if (this.interstitial.IsLoaded())
        {
            UnityEngine.Debug.LogWarning("AD LOADED");
            this.interstitial.Show();
        }
        else
        {
            UnityEngine.Debug.LogWarning("Ads NOT LOADED");
            play.LoadNextScene();
        }
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        play.LoadNextScene();
    }
}

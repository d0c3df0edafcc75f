/*
 * Initializes the mobile ads library, preloads an interstitial ad, and, when LoadScene is called,
 * loads build index 1 after a one-second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using GoogleMobileAds.Api;

public class SplashLoading : MonoBehaviour
{
    /// <summary>
    /// Holds only one interstitial, which RequestInterstitial destroys before replacing.
    /// </summary>
    InterstitialAd interstitial;
    private void Start()
    {
      MobileAds.Initialize("YOUR_ADMOB_APP_ID");
        // Loading starts at once so the ad can be ready by the time ShowInterstitial runs.
        this.RequestInterstitial();
    }
    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        // Clean up interstitial before using it
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Create empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }
    public void ShowInterstitial()
    {
        // Shows the ad only once it has finished loading. Otherwise it only logs.
        if (this.interstitial.IsLoaded())
        {
            UnityEngine.Debug.LogWarning("START AD LOADED");
            this.interstitial.Show();
        }
        else
        {
            UnityEngine.Debug.LogWarning("Start Ads NOT LOADED");

        }
    }


    public void LoadScene()
    {

        StartCoroutine("LoadAsync");
    }



    private IEnumerator LoadAsync()
    {
        // The one-second wait comes before the load starts, and the load is then polled each
        // frame.
        yield return new WaitForSeconds(1.0f);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);

    

        while (!asyncLoad.isDone)
        {
             
            yield return null;
        }
    }
}

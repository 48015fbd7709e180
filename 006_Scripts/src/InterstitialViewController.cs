/*
 * Shows either an in-house premium ad or a network interstitial ad between screens, then returns
 * to the in-game screen. Awake makes a random choice between them; the interstitial path shows a
 * loading popup, loads the ad and shows it once it is ready. The ad and popup callbacks only set
 * flags, and Update acts on those flags every frame. It switches to the in-game screen once
 * _changeScreen is set, and kills the loading popup once _killPopup is set and the popup is still
 * alive. OnDestroy kills any remaining popup and destroys the ad.
 */
using System;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using GoogleMobileAds.Api;
using UnityEngine;

public class InterstitialViewController : MonoBehaviour {

    InterstitialAd _interstitialAd;
    IPopup _loadingPopup;
    public GameObject PremiumAdPrefab;
    private ILocalization _localization;
    private bool _killPopup;
    private bool _changeScreen;
    private bool _popupKilled;

    [Range(0,1)]
    public float ShowPremiumAdChance = 0.5f;

    // Use this for initialization
    void Awake()
    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        // Random.Range with float bounds includes both ends, so the value lies in [0, 1]. Example
        // with the default chance of 0.5: a draw of 0.7 gives 0.3, which is below 0.5, so the
        // premium ad is shown; a draw of 0.2 gives 0.8, so the interstitial is loaded.
        float randomValue = 1 - UnityEngine.Random.Range(0, 1f);

        if (randomValue < ShowPremiumAdChance)
        {
            GameObject premiumAd = Instantiate(PremiumAdPrefab);

            premiumAd.transform.SetParent(transform, false);
            premiumAd.transform.SetAsLastSibling();
        }
        else
        {
            ShowInterstitial();
        }
    }

    void OnDeclineButtonClicked()
    {
        MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.InGame);
    }

    private void ShowInterstitial()
    {
        string interstitialId = "ca-app-pub-0000000000000000/0000000000";
        // The loading popup is created before the ad request, and its Closed handler marks it as
        // killed so that no later code tries to kill it again.
        _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        _loadingPopup.Closed += OnPopupClosed;
        PopupRequest.Send(PopupPriority.Highest, _loadingPopup);

        _interstitialAd = new InterstitialAd(interstitialId);

        AdRequest request = new AdRequest.Builder()
            .AddKeyword("soccer")
            .AddKeyword("football")
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1985, 1, 1))
            .Build();
        _interstitialAd.OnAdLoaded += OnInterstitialLoaded;
        _interstitialAd.OnAdFailedToLoad += OnInterstitialFailed;
        _interstitialAd.OnAdOpening += OnAdOpened;
        _interstitialAd.OnAdClosed += OnInterstitialClosed;
        _interstitialAd.OnAdLeavingApplication += OnAdLeftApplication;
        _interstitialAd.LoadAd(request);

        // If the ad is already loaded right after LoadAd, it is shown at once, and Update removes
        // the popup on the next frame.
        if (_interstitialAd.IsLoaded())
        {
            _killPopup = true;
            _interstitialAd.Show();
        }
    }

    void OnPopupClosed()
    {
        _popupKilled = true;
        _loadingPopup = null;
    }


    void OnAdOpened(object sender, EventArgs e)
    {
        Debug.Log("OnAdOpened");
        _changeScreen = true;
    }

    void OnAdLeftApplication(object sender, EventArgs e)
    {
        _changeScreen = true;
        Debug.Log("Ad left app");
    }
    void OnInterstitialClosing(object sender, EventArgs e)
    {
        Debug.Log("Ad is closing");
        _changeScreen = true;
    }

    void OnInterstitialClosed(object sender, EventArgs e)
    {
        Debug.Log("Interstitial closed");
        _changeScreen = true;
    }
    /// <summary>
    /// A failed load still sets _changeScreen, so the player returns to the game screen without
    /// seeing an ad.
    /// </summary>
    void OnInterstitialFailed(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogWarning("Failed to load ad");
        KillLoadingPopup();
        _changeScreen = true;
    }
    void OnInterstitialLoaded(object sender, EventArgs e)
    {
        _killPopup = true;
        KillLoadingPopup();
        Debug.Log("Interstitial loaded");
        if (_interstitialAd.IsLoaded())
        {
            _interstitialAd.Show();
        }
 
    }

    /// <summary>
    /// Skips a popup that has already closed, and logs rather than throws if killing it fails.
    /// </summary>
    void KillLoadingPopup()
    {
        try
        {
            if (_loadingPopup != null && !_popupKilled)
            {
                _loadingPopup.Kill();
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Caught exception while trying to kill loading popup");
        }
    }

    void OnDestroy()
    {
        try
        {
            if (_loadingPopup != null && !_popupKilled)
            {
                _loadingPopup.Kill();
            }

            if (_interstitialAd != null)
            {
                _interstitialAd.Destroy();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Caught Exception: " + ex);
        }
    }

    void Update()
    {
        try
        {
            if (_changeScreen)
            {
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.InGame);
            }

            if (_killPopup && _loadingPopup != null && !_popupKilled)
            {
                _loadingPopup.Kill();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Caught Exception: " + ex);
        }
    }

}

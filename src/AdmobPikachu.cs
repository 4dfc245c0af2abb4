/*
 * Serves AdMob banners and interstitials for the whole game from one persistent object driven by
 * Pi.G events. During start-scene loading it locks the loading progress while FirstAdServing waits
 * up to FirstRequestTimeout seconds for an interstitial from the launcher unit. It then unlocks
 * the progress and loads a banner that stays hidden until the user pauses. Win and Lose events
 * show the latest interstitial, limited by MinInterstitialInterval, and each show or load failure
 * schedules RequestAgain to load a new one. The static InterAdShowing tells other code whether an
 * interstitial is on screen.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
public class AdmobPikachu : MonoBehaviour
{

    /// <summary>
    /// Null until FirstAdServing calls RequestBanner, so ShowBanner and HideBanner check it before
    /// use.
    /// </summary>
    private BannerView bannerView;
    /// <summary>
    /// Replaced by a new instance on every RequestInterstitial call; FirstAdServing and
    /// ShowInterstitial always work on the one created last.
    /// </summary>
    private InterstitialAd interstitial;

    public string AndroidInterstitialUnitID;
    public string AndroidBannerUnitID;

    /// <summary>
    /// Ad unit used only for the first request during start-scene loading, selected by
    /// RequestInterstitial(true).
    /// </summary>
    public string LauncherUnitID;

    public string WPInterstitialUnitID;
    public string WPBannerUnitID;

    public string IOSInterstitialUnitID;
    public string IOSBannerUnitID;
    /// <summary>
    /// Set by the interstitial failure handler and cleared at the start of each
    /// RequestInterstitial, so it only ever describes the latest request.
    /// </summary>
    private bool _interstitialFailedToLoad;

    /// <summary>
    /// True from a successful Show until the interstitial's closing or closed event, and set false
    /// whenever ShowInterstitial finds no loaded ad.
    /// </summary>
    public static bool InterAdShowing;

    private int mMainMenuStartedCount;
    /// <summary>
    /// Seconds of unscaled time that FirstAdServing waits for the first interstitial before giving
    /// up.
    /// </summary>
    public float FirstRequestTimeout = 5;
    /// <summary>
    /// Starts far in the past so the first ShowInterstitial call always passes the interval check.
    /// </summary>
    float _interstitialLastShowTime = -99999;
    /// <summary>
    /// Minimum seconds of real time between two shown interstitials; it grows by half each time an
    /// ad sends the user out of the app.
    /// </summary>
    public float MinInterstitialInterval = 150;

    /// <summary>
    /// Keeps one instance alive across scene loads: a later copy finds Pi.G.Admob already set,
    /// destroys itself and returns before registering any handler.
    /// </summary>
    void Awake()
    {
        if (Pi.G.Admob != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Pi.G.Admob = this;

        Pi.G.AddEventHandler("StartSceneLoading", HandleStartSceneLoading);
        Pi.G.AddEventHandler("MainMenuStarted", HandleMainMenuStarted);
        // Pause shows the banner and unpause hides it, so the banner appears only on pause
        // screens; Win and Lose both try an interstitial.
        Pi.G.AddEventHandler("UserPaused", HandleBannerShowEvent);
        Pi.G.AddEventHandler("UserUnpaused", HandleBannerHideEvent);

        Pi.G.AddEventHandler("Win", HandleWin);
        Pi.G.AddEventHandler("Lose", HandleLose);
    }

    /// <summary>
    /// Unregisters exactly the handlers that Awake added.
    /// </summary>
    void OnDisable()
    {
        Pi.G.RemoveEventHandler("StartSceneLoading", HandleStartSceneLoading);
        Pi.G.RemoveEventHandler("MainMenuStarted", HandleMainMenuStarted);
        Pi.G.RemoveEventHandler("UserPaused", HandleBannerShowEvent);
        Pi.G.RemoveEventHandler("UserUnpaused", HandleBannerHideEvent);

        Pi.G.RemoveEventHandler("Win", HandleWin);
        Pi.G.RemoveEventHandler("Lose", HandleLose);
    }

    /// <summary>
    /// Expects the event's Args to be a PiProgress and locks it with this component as owner;
    /// FirstAdServing unlocks it with the same owner when the first ad wait ends.
    /// </summary>
    void HandleStartSceneLoading(Pi.PiEvent e)
    {
        var progress = e.Args as Pi.PiProgress;
        progress.Lock(this);
        StartCoroutine(FirstAdServing(progress, FirstRequestTimeout));
    }

    void HandleWin(Pi.PiEvent e)
    {
        ShowInterstitial();
    }

    void HandleLose(Pi.PiEvent e)
    {
        ShowInterstitial();
    }

    void HandleMainMenuStarted(Pi.PiEvent e)
    {
        mMainMenuStartedCount++;
    }

    void HandleInterstitialAdEvent(Pi.PiEvent e)
    {
        ShowInterstitial();
    }

    void HandleBannerShowEvent(Pi.PiEvent e)
    {
        ShowBanner();
    }

    void HandleBannerHideEvent(Pi.PiEvent e)
    {
        HideBanner();
    }

    /// <summary>
    /// Requests from the launcher unit, then polls once per frame until the ad loads, the load
    /// fails or the timeout passes. Example: with timeout 5 and the ad loaded after 1.2 s, the loop
    /// ends with success and no second request is made; if nothing happens within 5 s, a normal
    /// interstitial request replaces the launcher one.
    /// </summary>
    IEnumerator FirstAdServing(Pi.PiProgress loadingProgress, float timeout)
    {
        RequestInterstitial(true);
        // Unscaled time keeps the timeout running even when Time.timeScale is zero.
        float start = Time.unscaledTime;
        bool success = false;
        while (Time.unscaledTime - start < timeout)
        {
            if (_interstitialFailedToLoad)
            {
                break;
            }
            if (interstitial.IsLoaded())
            {
                success = true;
                break;
            }
            yield return null;
        }
        // After a load failure, the failure handler's timed retry makes the next request.
        if (!success && !_interstitialFailedToLoad)
        {
            RequestInterstitial(false);
        }
        // Unlocking comes before the banner request, so the loading progress does not wait for the
        // banner too.
        loadingProgress.Unlock(this);

        RequestBanner();
        // Hidden right after the request, so the banner only becomes visible through ShowBanner
        // when the user pauses.
        HideBanner();

    }

    public void ShowBanner()
    {
        if (bannerView != null)
        {
            bannerView.Show();
        }
    }

    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }


    void xxxxOnGUI()
    {
        GUI.skin.button.fontSize = (int) (0.05f * Screen.height);
        {
            Rect buttonRect = new Rect(0.1f * Screen.width,
                                           0.05f * Screen.height,
                                           0.8f * Screen.width,
                                           0.1f * Screen.height);

            if (GUI.Button(buttonRect, "Request Banner"))
            {
                RequestBanner();
            }
        }
        {
            Rect buttonRect = new Rect(0.1f * Screen.width,
                                           0.175f * Screen.height,
                                           0.8f * Screen.width,
                                           0.1f * Screen.height);

            if (GUI.Button(buttonRect, "Show Banner"))
            {
                bannerView.Show();
            }
        }
        {
            Rect buttonRect = new Rect(0.1f * Screen.width,
                                           0.3f * Screen.height,
                                           0.8f * Screen.width,
                                           0.1f * Screen.height);

            if (GUI.Button(buttonRect, "Hide Banner"))
            {
                bannerView.Hide();
            }
        }
        {
            Rect buttonRect = new Rect(0.1f * Screen.width,
                                           0.425f * Screen.height,
                                           0.8f * Screen.width,
                                           0.1f * Screen.height);

            if (GUI.Button(buttonRect, "Destroy Banner"))
            {
                bannerView.Destroy();
            }
        }
        {
            Rect buttonRect = new Rect(0.1f * Screen.width,
                                           0.55f * Screen.height,
                                           0.8f * Screen.width,
                                           0.1f * Screen.height);

            if (GUI.Button(buttonRect, "Request Interstitial"))
            {
                RequestInterstitial(false);
            }
        }
        {
            Rect buttonRect = new Rect(0.1f * Screen.width,
                                           0.675f * Screen.height,
                                           0.8f * Screen.width,
                                           0.1f * Screen.height);

            if (GUI.Button(buttonRect, "Show Interstitial"))
            {
                ShowInterstitial();
            }
        }
        {
            Rect buttonRect = new Rect(0.1f * Screen.width,
                                           0.8f * Screen.height,
                                           0.8f * Screen.width,
                                           0.1f * Screen.height);

            if (GUI.Button(buttonRect, "Destroy Interstitial"))
            {
                interstitial.Destroy();
            }
        }
    }

    private void RequestBanner()
    {
        // Always uses the Android banner unit, whatever the platform; each call builds a new
        // BannerView and attaches its own handlers.
        string adUnitId = AndroidBannerUnitID;

        // Create a smart banner at the bottom of the screen.
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Register for ad events.
        this.bannerView.AdLoaded += this.HandleAdLoaded;
        this.bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
        this.bannerView.AdOpened += this.HandleAdOpened;
        this.bannerView.AdClosing += this.HandleAdClosing;
        this.bannerView.AdClosed += this.HandleAdClosed;
        this.bannerView.AdLeftApplication += this.HandleAdLeftApplication;
        this.bannerView.LoadAd(createAdRequest());
    }

    private void RequestInterstitial(bool launcher = false)
    {
        // Cleared first so FirstAdServing's loop does not stop on a failure left over from an
        // earlier request.
        _interstitialFailedToLoad = false;
        string adUnitId = AndroidInterstitialUnitID;
        // The launcher flag switches from AndroidInterstitialUnitID to LauncherUnitID.
        if (launcher)
            adUnitId = LauncherUnitID;

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        this.interstitial.AdLoaded += this.HandleInterstitialLoaded;
        this.interstitial.AdFailedToLoad += this.HandleInterstitialFailedToLoad;
        this.interstitial.AdOpened += this.HandleInterstitialOpened;
        this.interstitial.AdClosing += this.HandleInterstitialClosing;
        this.interstitial.AdClosed += this.HandleInterstitialClosed;
        this.interstitial.AdLeftApplication += this.HandleInterstitialLeftApplication;

        // Load an interstitial ad.
        this.interstitial.LoadAd(createAdRequest());
    }

    // Returns an ad request with custom ad targeting.
    private AdRequest createAdRequest()
    {
        // There are lots of things you can configure for a better addRequest on Admob.
        // For example: Gender, Age, Locations, Keywords, ChildTag, TestDevice
        // please visit: https://developers.google.com/mobile-ads-sdk/docs/admob/unity/banner#configure_an_ad_request
        return new AdRequest.Builder()
                .AddKeyword("game")
			    .SetGender(Gender.Female)
                .SetBirthday(new System.DateTime(1985, 1,1))
			    .TagForChildDirectedTreatment(false)
			    .Build();
    }


    /// <summary>
    /// Returns true only when enough time has passed since the last show and the latest
    /// interstitial has finished loading.
    /// </summary>
    public bool ShowInterstitial()
    {
        // Example: with an interval of 150 and the last show at 200 s, a call at 300 s gives 100 <
        // 150 and returns false; a call at 350 s goes on.
        if (Time.realtimeSinceStartup - _interstitialLastShowTime < MinInterstitialInterval)
        {
            return false;
        }
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            InterAdShowing = true;
            _interstitialLastShowTime = Time.realtimeSinceStartup;
            // Loads a replacement interstitial 15 seconds after this one is shown, through
            // RequestAgain.
            Invoke("RequestAgain", 15);
            return true;
        }
        else
        {
            print("Interstitial is not ready yet.");
            InterAdShowing = false;
            return false;
        }
    }

    #region Banner callback handlers
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdOpened event received");
    }


    void HandleAdClosing(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        // Each time the user leaves the app through a banner, the interstitial interval grows by
        // half: 150 becomes 225, then 337.5.
        MinInterstitialInterval *= 1.5f;
        Debug.Log("HandleAdLeftApplication event received");
    }
    #endregion

    #region Interstitial callback handlers
    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Read by FirstAdServing's polling loop, so the first wait ends early on failure.
        _interstitialFailedToLoad = true;
        Debug.Log("HandleInterstitialFailedToLoad event received with message: "
                            + args.Message);
        // Retries with the normal interstitial unit after 20 seconds; FirstAdServing relies on
        // this retry instead of making its own second request.
        Invoke("RequestAgain", 20);
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialClosing event received");
        // Cleared on both closing and closed, so the flag drops on whichever of the two events
        // arrives.
        InterAdShowing = false;
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialClosed event received");
        InterAdShowing = false;
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        // Same 1.5x growth as the banner case; both change the one shared interval.
        MinInterstitialInterval *= 1.5f;
        Debug.Log("HandleInterstitialLeftApplication event received");
    }


    #endregion

    /// <summary>
    /// Public and parameterless so Invoke can call it by name; the default argument makes every
    /// retry use AndroidInterstitialUnitID.
    /// </summary>
    public void RequestAgain()
    {
        RequestInterstitial();
    }
}

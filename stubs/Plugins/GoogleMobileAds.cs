// Stand-in for the mobile-ads plug-in (not the ads SDK): no ad is fetched or shown. LoadAd raises
// AdLoaded a frame later, or AdFailedToLoad when the internet is unreachable; an interstitial's Show
// raises AdOpened, then AdClosing and AdClosed a second later; banner calls print a line.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) { return this; }
            public Builder SetGender(Gender gender) { return this; }
            public Builder SetBirthday(DateTime birthday) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    /// <summary>Runs the ads' delayed events on the engine's frames.</summary>
    internal class AdRunner : MonoBehaviour
    {
        private static AdRunner _instance;

        internal static void Later(float seconds, Action action)
        {
            if (_instance == null)
            {
                var go = new GameObject("AdRunner");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AdRunner>();
            }
            _instance.StartCoroutine(_instance.Run(seconds, action));
        }

        private IEnumerator Run(float seconds, Action action)
        {
            if (seconds > 0) yield return new WaitForSeconds(seconds);
            else yield return null;
            action();
        }
    }

    public abstract class AdBase
    {
        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        protected bool Loaded;

        public void LoadAd(AdRequest request)
        {
            AdRunner.Later(0, () =>
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No network" });
                    return;
                }
                Loaded = true;
                Raise(AdLoaded);
            });
        }

        protected void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected void ShowAndClose()
        {
            Raise(AdOpened);
            AdRunner.Later(1f, () =>
            {
                Raise(AdClosing);
                Raise(AdClosed);
            });
        }
    }

    public class InterstitialAd : AdBase
    {
        private readonly string _unitId;
        public InterstitialAd(string unitId) { _unitId = unitId; }
        public bool IsLoaded() { return Loaded; }

        public void Show()
        {
            Debug.Log("Ads: interstitial " + _unitId + " shown");
            ShowAndClose();
        }

        public void Destroy() { Loaded = false; }
    }

    public class BannerView : AdBase
    {
        private readonly string _unitId;
        public BannerView(string unitId, AdSize size, AdPosition position) { _unitId = unitId; }
        public void Show() { Debug.Log("Ads: banner " + _unitId + " shown"); }
        public void Hide() { Debug.Log("Ads: banner " + _unitId + " hidden"); }
        public void Destroy() { Debug.Log("Ads: banner " + _unitId + " destroyed"); }
    }
}

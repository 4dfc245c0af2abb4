using System.Collections;
using UnityEngine;
using Pi;
using System.Collections.Generic;

public class IgnoreGoogleCheck : MonoBehaviour {
    StartSceneActivity _activity;
    PiProgress _loadingProgress;
    public UILabel LabelUpdate;
    public UILabel LabelError;
    public UISprite FilledSprite;
    public List<string> AllowCountries;

    private bool _error;
    private float _startTime;
    // === Must be init at running time ===
    private string _country;
    // === Must be init at running time ===

    void Awake() {
        // Should destroy this MonoBehaviour if the play is not the first time
        bool playFirstTime = G.Preference.GetBool("PlayFirstTime", true);
        if (!playFirstTime) {
            Destroy(gameObject);
            enabled = false;
            return;
        }

        // First-time play
        G.AddEventHandler("StartSceneLoading", HandleStartSceneLoading);

    }

    void HandleStartSceneLoading(PiEvent e) {
        _loadingProgress = e.Args as PiProgress;
        _loadingProgress.Lock(this);
        _activity = G.App.GetActivity<StartSceneActivity>();
        _activity.ShowLoadingText = false;
        StartCoroutine(CheckIp());
    }

    private IEnumerator CheckIp() {
        bool retry = true;
        _error = false;

        FilledSprite.fillAmount = 0.02f; // 2%
        _startTime = Time.time;

        bool failedAtLeastOnce = false;
        while (retry) {
            yield return StartCoroutine(GetCountryName());
            if (!string.IsNullOrEmpty(_country)) {
                retry = false;
                if (AllowCountries.Contains(_country)) {
                    G.Preference.SetBool("ShowRealContent", true);
                    if (G.Setting.EnableAnalytics)
                        GoogleAnalyticsV3.instance.LogEvent("IP", "Allow Country", _country, (long)((Time.time - _startTime) * 1000));
                }
                else {
                    if (G.Setting.EnableAnalytics)
                        GoogleAnalyticsV3.instance.LogEvent("IP", "Deny Country", _country, (long)((Time.time - _startTime) * 1000));
                }

                _startTime = Time.time;
                float startFill = FilledSprite.fillAmount;
                float time = 0;
                while (time < 3) {
                    time = Time.time - _startTime;
                    FilledSprite.fillAmount = Mathf.Lerp(startFill, 1.0f, time / 3);
                    yield return null;
                }

            }
            else
                failedAtLeastOnce = true;
        }

        if (failedAtLeastOnce && G.Setting.EnableAnalytics) {
            GoogleAnalyticsV3.instance.LogEvent("IP", "Failed", _country, (long)((Time.time - _startTime) * 1000));
        }

        enabled = false;
        // Finally, save the new preference
        G.Preference.SetBool("PlayFirstTime", false);
        _loadingProgress.Unlock(this);
    }

    private IEnumerator GetCountryName() {
        _country = null;
        GeoIP geoIP = new GeoIP();
        geoIP.BeginRequest();
        while (!geoIP.IsDone)
            yield return null;
        if (string.IsNullOrEmpty(geoIP.Country))
            _error = true;
        else {
            _country = geoIP.Country;
            _error = false;
        }
    }

    private void Update() {
        if (_error) {
            LabelUpdate.enabled = false;
            LabelError.enabled = true;
        }
        else {
            LabelUpdate.enabled = true;
            LabelError.enabled = false;
        }
    }
}

/*
 * Drives the main menu. On start it plays the background music and grows the characters image into
 * place, then raises MainMenuStarted and lets Update sway the image. LoadPlayScene picks a play
 * scene by mode and starts loading it, but only activates the scene when a PiProgress passed to
 * PlaySceneLoading handlers reports it is done.
 */
using System.Collections;
using UnityEngine;
using Pi;

public class MenuSceneActivity : Pi.PiActivity
{
	public UI2DSprite CharsImage;
    private bool _charsAppeared;
    private float _appearTime;
	public AudioClip BgMusic;

    protected override void Awake()
    {
        // Hidden before base Awake so the image stays out of sight until CharsAppear starts.
        CharsImage.gameObject.SetActive(false);
        base.Awake();
    }

    private void Start()
	{
		SoundManager.SetCrossDuration(1f);
		SoundManager.Play(BgMusic, true);
        StartCoroutine(CharsAppear(1.5f));
	}

    IEnumerator CharsAppear(float duration)
    {
        CharsImage.gameObject.SetActive(true);
        Transform tran = CharsImage.transform;
        Vector3 desPos = tran.localPosition;
        Vector3 startPos = new Vector3(160, 120, 1);
        float elapsed = 0;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // Scale and position follow the same eased t, so the image grows from zero while it
            // moves from (160, 120, 1) to its design position.
            var t = EasingFunction.CubicEaseIn(elapsed, 0, 1, duration);
            tran.localScale = Vector3.one * t;
            tran.localPosition = Vector3.Lerp(startPos, desPos, t);
            yield return null;
        }
        tran.localScale = Vector3.one;
        tran.localPosition = desPos;
        _charsAppeared = true;
        _appearTime = 0;
        G.RaiseEvent("MainMenuStarted");
    }
	
	void Update(){
		if (!_charsAppeared)
        {
            return;
        }

        _appearTime += Time.deltaTime;
        // Sways around the local origin with an amplitude of 3 and a period of about 2.1 s (2π/3),
        // while its scale pulses by 1 percent.
        CharsImage.transform.localPosition = 3 * Vector3.left * Mathf.Sin(3 * _appearTime);
        CharsImage.transform.localScale = Vector3.one * (1 + 0.01f * Mathf.Sin(2 * _appearTime));
	}

    public void LoadPlayScene(string mode)
    {
        string sceneName = "Play";
		if (mode == "Frenzy"){
			sceneName = "PlayFrenzy";
		}else if (mode == "Adventure")
        {
            sceneName = "PlayAdventure";
        }

        // When the ShowRealContent preference is false or missing, Play_fake replaces the scene of
        // any mode.
        if (!G.Preference.GetBool("ShowRealContent", false))
        {
            sceneName = "Play_fake";
        }

        AsyncOperation loadPlaySceneAsync = Application.LoadLevelAsync(sceneName);
        loadPlaySceneAsync.allowSceneActivation = false;

        PiProgress progress = new PiProgress(this);
        progress.OnDone += () =>
                               {
                                   loadPlaySceneAsync.allowSceneActivation = true;
                               };
        progress.Start();
        // Raised before CompleteSelf, so handlers receive the progress while it is still running.
        G.RaiseEvent("PlaySceneLoading", this, progress);
        progress.CompleteSelf();

    }

    public void HandleRateUsClick()
    {
        if (G.Setting.EnableAnalytics)
        {
            GoogleAnalyticsV3.instance.LogScreen("Rate Us");
        }
        G.RaiseEvent("ClickRateApp");
		Application.OpenURL(G.AppStoreTool.GetAppUrl());
    }
}

/*
 * Start scene that adds a child progress to the start-scene loading progress and completes it
 * after LoadingDelayTime seconds, and animates a "Loading" text with one to three dots while
 * ShowLoadingText is set. The event handler is added in Awake and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using Pi;

public class StartSceneActivity : StartActivityBase {
    private PiProgress _delayProgress;
    public float LoadingDelayTime = 4f;
    public GUIText LoadingText;
    public bool ShowLoadingText = false;
    
    protected override void Awake() {
        Level.InitSerializer();
        base.Awake();
        G.AddEventHandler("StartSceneLoading", HandleStartSceneLoading);
        // Scales the font by screen width against 800 pixels, e.g. a 1600-pixel-wide screen
        // doubles it; size times width is an integer product, then divided as a float and rounded.
        LoadingText.fontSize = Mathf.RoundToInt(LoadingText.fontSize * Screen.width / 800f);
    }

    private void HandleStartSceneLoading(Pi.PiEvent e) {
        // register dummy progress
        PiProgress progress = new PiProgress(this);
        PiProgress parentProgress = e.Args as PiProgress;
        // The child has this activity as owner and is attached to the parent carried by the event;
        // UpdateProgress completes it after LoadingDelayTime.
        parentProgress.AddChild(progress);
        progress.Start();
        StartCoroutine(UpdateProgress(progress));
    }

    private IEnumerator UpdateProgress(PiProgress delayProgress) {
        yield return new WaitForSeconds(LoadingDelayTime);
        delayProgress.CompleteSelf();
    }
    
    protected override void OnDisable() {
        base.OnDisable();
        G.RemoveEventHandler("StartSceneLoading", HandleStartSceneLoading);
    }

    private void Update() {
        if (ShowLoadingText) {
            // Three steps per second cycle the count through 0, 1 and 2, giving one to three dots:
            // at Time.time 1.0, round(3.0) % 3 = 0 gives "Loading.".
            int numDots = Mathf.RoundToInt(3f * Time.time) % 3;
            string loadingText = "Loading";
            for (int i = 0; i <= numDots; ++i) loadingText += ".";
            LoadingText.text = loadingText;
        } else {
            LoadingText.text = string.Empty;
        }
    }
}

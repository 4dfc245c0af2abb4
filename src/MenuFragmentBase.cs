/*
 * Base for menu fragments that slide in on attach, slide out on request and hand off to the play
 * scene. FadeIn drops MainObject by MenuHeight into place while the Buttons pop in by scale;
 * FadeOut slides it up by MenuHeight and hides it. Button colliders are off for the whole of
 * either slide, and only the end of FadeIn turns them back on. RequestPlaySceneLoad subscribes to
 * "PlaySceneLoading", and the handler locks the loading progress until this fragment's fade-out
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pi;

public class MenuFragmentBase : PiMonoFragment {
    public List<GameObject> Buttons;
    public float FadeInDuration = 0.2f;
    public float FadeOutDuration = 0.2f;
    public float MenuHeight = 512f;
    
    public override void OnAttach() {
        base.OnAttach();
        StartCoroutine(FadeIn());
    }

    protected void RequestPlaySceneLoad(string mode = "Classic") {
        // The handler is added before the message is sent, so a "PlaySceneLoading" event raised
        // while SendMessage runs is still caught.
        G.AddEventHandler("PlaySceneLoading", HandlePlaySceneLoad);
        Activity.SendMessage("LoadPlayScene", mode);
    }

    private void HandlePlaySceneLoad(Pi.PiEvent e) {
        PiProgress progress = e.Args as PiProgress;
        // Locking with this fragment as owner holds the progress back until FadeOutThenUnlock
        // unlocks it after the slide; the handler then removes itself, so it runs once per
        // request.
        progress.Lock(this);
        StartCoroutine(FadeOutThenUnlock(progress));
        G.RemoveEventHandler("PlaySceneLoading", HandlePlaySceneLoad);
    }

    private IEnumerator FadeOutThenUnlock(PiProgress progress) {
        yield return StartCoroutine(FadeOut());
        progress.Unlock(this);
    }
    
    protected IEnumerator FadeOut() {
        PreventClick();
        float start = Time.time;
        float t = 0f;
        float x = MainObject.transform.localPosition.x;
        float yOld = MainObject.transform.localPosition.y;
        
        // t is read after the move, so the first frame uses t = 0 and the menu is still at its
        // start; the last frame can stop short of the full MenuHeight offset, which is hidden
        // because MainObject is deactivated next.
        while (t < FadeOutDuration) {
            float easing = EasingFunction.Linear(t, 0f, MenuHeight, FadeOutDuration);
            MainObject.transform.localPosition = new Vector3(x, yOld + easing, 0f);
            t = Time.time - start;
            yield return null;
        }
        MainObject.SetActive(false);
        // Putting the original y back after hiding means the next FadeIn measures from the resting
        // spot, not from the raised one.
        MainObject.transform.localPosition = new Vector3(x, yOld, 0f);
    }

    private void PreventClick() {
        foreach (var button in Buttons) {
            Collider col = button.GetComponent<Collider>();
            // Buttons without a Collider are skipped.
            if (col != null) col.enabled = false;
        }
    }

    private void AllowClick() {
        foreach (var button in Buttons) {
            Collider col = button.GetComponent<Collider>();
            if (col != null) col.enabled = true;
        }
    }
    
    protected IEnumerator FadeIn() {
        PreventClick();
        float start = Time.time;
        float t = 0f;
        MainObject.SetActive(true);
        float x = MainObject.transform.localPosition.x;
        float yOld = MainObject.transform.localPosition.y;
        while (t < FadeInDuration) {
            float easing = EasingFunction.ExpoEaseOut(t, 0f, MenuHeight, FadeInDuration);
            // With MenuHeight 512 the menu starts 512 above its resting y, and the eased offset
            // brings it down to rest as t reaches FadeInDuration.
            MainObject.transform.localPosition = new Vector3(x, yOld + MenuHeight - easing, 0f);
            easing = EasingFunction.ElasticEaseInOut(t, 0f, 1f, FadeInDuration);
            // Elastic values under 0.2 are snapped to zero, so the buttons stay invisible until
            // the curve passes that value and then jump in.
            if (easing < 0.2f) easing = 0f;
            foreach (var go in Buttons) {
                Vector3 es = easing * Vector3.one;
                go.transform.localScale = es;
            }
            t = Time.time - start;
            yield return null;
        }
        // Snaps position and scale to their final values, because the loop exits on elapsed time
        // and may skip the exact end.
        MainObject.transform.localPosition = new Vector3(x, yOld, 0f);
        foreach (var go in Buttons) {
            go.transform.localScale = Vector3.one;
        }
        AllowClick();
    }
}

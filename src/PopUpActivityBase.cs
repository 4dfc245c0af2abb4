/*
 * Base for popups that dim in and slide in, then slide out and fade away, with a callback at the
 * very end. OnStart finds the UIWidget on MainObject, sets it fully transparent so the popup stays
 * hidden until FadeIn, and stores the current level. The horizon flag chooses between an elastic
 * slide in from the left and out to the right, or a straight slide from and to a point 360 above
 * centre. WaitAds shows both buttons once an interstitial ad is no longer up or a timeout passes.
 */
using UnityEngine;
using System.Collections;

public class PopUpActivityBase : Pi.PiActivity {
	
	// Popup main object
	protected UIWidget container;
	protected Level currentLevel;
	
    public GameObject Button1;
    public GameObject Button2;
	
	protected override void OnStart() {
		base.OnStart();
		container = MainObject.GetComponent<UIWidget>();
		// This must run before FadeIn or FadeOut, which both use container.
		container.alpha = 0f;
		currentLevel = Variables.CurrentLevel;
	}
	
	public virtual IEnumerator FadeIn(float darkenTime, float transitTime, bool horizon = true) {
		container.alpha = 0f;
		// Horizontal popups start 1000 units left of centre, others 360 above it.
		Vector3 startPos = horizon? 1000f * Vector3.left: 360f * Vector3.up;
		MainObject.transform.localPosition = startPos;
		float elapsed = 0f;
		while (elapsed < darkenTime) {
			elapsed += Time.deltaTime;
			// Dimming and sliding run one after the other, and the slide starts only after
			// darkenTime has passed; with both times zero the loops are skipped and the popup
			// snaps to full alpha at the centre.
			container.alpha = Mathf.Lerp(0f, 1f, elapsed / darkenTime);
			yield return null;
		}
		container.alpha = 1f;
		elapsed = 0f;
		while (elapsed < transitTime) {
			elapsed += Time.deltaTime;
            if (horizon) {
			    float t = EasingFunction.ElasticEaseOut(elapsed, 0f, 1f, transitTime);
			    // Scaling the start offset by 1 - t moves the popup from startPos to the centre as
			    // t goes from 0 to 1.
			    MainObject.transform.localPosition = (1f - t) * startPos;
            } else {
                MainObject.transform.localPosition = Vector3.Lerp(startPos, Vector3.zero, elapsed / transitTime);
            }
			yield return null;
		}
		MainObject.transform.localPosition = Vector3.zero;
	}
	
	public virtual IEnumerator FadeOut(float transitTime, float lightenTime, 
                                       System.Action callback, bool horizon = true) {
		container.alpha = 1f;
		// Horizontal popups leave 1000 units to the right, so they enter from one side and exit
		// from the other.
		Vector3 desPos = horizon? 1000f * Vector3.right: 360f * Vector3.up;
		float elapsed = 0f;
		while (elapsed < transitTime) {
			elapsed += Time.deltaTime;
            if (horizon) {
			    float t = EasingFunction.ElasticEaseIn(elapsed, 0f, 1f, transitTime);
			    MainObject.transform.localPosition = t * desPos;
            } else {
                MainObject.transform.localPosition = Vector3.Lerp(Vector3.zero, desPos, elapsed / transitTime);
            }
			yield return null;
		}
		elapsed = 0f;
		while (elapsed < lightenTime) {
			elapsed += Time.deltaTime;
			container.alpha = Mathf.Lerp(1f, 0f, elapsed / lightenTime);
			yield return null;
		}
		container.alpha = 0f;
        // The callback runs only after alpha reaches 0; a null callback is allowed.
        if (callback != null) callback.Invoke();
	}

    protected IEnumerator WaitAds(float timeout) {
        float elapsed = 0f;
        while (elapsed < timeout) {
            elapsed += Time.deltaTime;
            // Checked after elapsed grows, so if no ad is showing the loop breaks on its first
            // pass and the buttons appear in the same frame; otherwise they appear when the ad
            // closes or after timeout seconds.
            if (!AdmobPikachu.InterAdShowing) break;
            yield return null;
        }
        ShowButtons();
    }

    protected void HideButtons() {
        Button1.SetActive(false);
        Button2.SetActive(false);
    }

    protected void ShowButtons() {
        Button1.SetActive(true);
        Button2.SetActive(true);
    }
}

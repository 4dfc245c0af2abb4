using System.Collections;
using UnityEngine;
using Pi;

public class MessageDisplay : MonoBehaviour
{

    public UILabel Label;

    private UIPanel UIPanel;

    private static MessageDisplay _instance;

    public static MessageDisplay Instance {
        get { return _instance; }
    }

    // Run before anything else
    void Awake()
    {
        if (_instance != null)
            Destroy(gameObject);
        else {
            _instance = this;
            UIPanel = GetComponent<UIPanel>();
            gameObject.SetActive(false);
        }
    }

    public void ShowMessage(string mess, float fadeInTime, float duration, float fadeOutTime)
    {
        HideMess();
        Label.text = mess;
        gameObject.SetActive(true);
        StartCoroutine(ShowMess(fadeInTime, duration, fadeOutTime));
    }

    // Stop on-going coroutine and hide the message instantly
    private void HideMess()
    {
        Label.enabled = false;
        StopAllCoroutines();
    }

    private IEnumerator ShowMess(float fadeInTime, float duration, float fadeOutTime)
    {
        // Hide the current alpha
        UIPanel.alpha = 0;
        // Show the label
        Label.enabled = true;
        // Fade in
        float start = Time.time;
        float elapsed = 0;
        while (elapsed < fadeInTime)
        {
            UIPanel.alpha = EasingFunction.CircEaseOut(elapsed, 0, 1, fadeInTime);
            elapsed = Time.time - start;
            yield return null;
        }
        UIPanel.alpha = 1;
        // Wait duration
        yield return new WaitForSeconds(duration);
        // Fade out
        start = Time.time;
        elapsed = 0;
        while (elapsed < fadeOutTime)
        {
            UIPanel.alpha = 1 - EasingFunction.CircEaseIn(elapsed, 0, 1, fadeOutTime);
            elapsed = Time.time - start;
            yield return null;
        }
        // Disable gameObject -> come back to the previous state
        gameObject.SetActive(false);
    }
}

using UnityEngine;
using Pi;

public class ShowHelp : MonoBehaviour {
    public void Show() {
        gameObject.SetActive(true);
        if (G.Setting.EnableAnalytics)
            GoogleAnalyticsV3.instance.LogScreen("Show help");
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

}

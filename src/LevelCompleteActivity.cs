/*
 * Shows the level-complete popup. The bonus is added to the level score at start, then Present
 * animates the time bar draining and the shown score counting up before it raises Win, which
 * AdmobPikachu answers with an interstitial. The next-level button sends a descriptor for the
 * following level and pops the activity after fading out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pi;

public class LevelCompleteActivity : PopUpActivityBase
{
    int _plusScore;
    int _startScore;
    protected override void OnStart()
    {
        base.OnStart();
        SoundManager.SetCrossDuration(1f);
        SoundManager.StopMusic();
        _startScore = currentLevel.Score;
        // The bonus is the whole remaining seconds plus 100; for example, 37.8 s left gives 37 +
        // 100 = 137 points.
        _plusScore = Mathf.FloorToInt(currentLevel.TimeRemain) ;
        _plusScore += 100;
        currentLevel.Score += _plusScore;
        G.SetVar("HintUsed", currentLevel.HintUsed.ToString());
        G.SetVar("ShuffleUsed", currentLevel.ShuffleUsed.ToString());
        G.SetVar("GrowScore", _startScore.ToString());
        G.SetVar("CurrentScore", "000000");
        MessageDisplay.Instance.ShowMessage("Well Done!", 1f, 1f, 1f);
        StartCoroutine(Present());
    }

    IEnumerator Present()
    {
        HideButtons();
        yield return StartCoroutine(FadeIn(0.5f, 0.5f, true));
		SoundManager.PlaySFX("onet_finish");
        float elapsed = 0;
        float duration = 1.3f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float timeRemain = currentLevel.TimeRemain * (1 - elapsed / duration);
            G.SetVar("TimeBarFilledAmount", timeRemain / currentLevel.TimeLimit);
            // The last frame can push elapsed past duration, so the exact final score is set after
            // the loop and the ad wait end.
            int growScore = Mathf.FloorToInt(_startScore + elapsed / duration * _plusScore);
            G.SetVar("GrowScore", growScore.ToString());
            yield return null;
        }
        G.RaiseEvent("Win", null, currentLevel);
        yield return StartCoroutine(WaitAds(3f));
        G.SetVar("GrowScore", (_startScore + _plusScore).ToString());
    }

    public void HandleNextLevelClick()
    {
        LevelLoadDescriptor descriptor = new LevelLoadDescriptor();
        descriptor.LoadNextLevel(currentLevel);
        descriptor.Send();
        StartCoroutine (FadeOut(0.5f, 0.5f, FadeOutCallback, true));
    }

    void CancelFadeIn()
    {
    }

    void FadeOutCallback()
    {
		G.App.PopActivity();
    }
}

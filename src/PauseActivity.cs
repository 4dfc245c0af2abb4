/*
 * Shows the pause popup. It raises UserPaused, which makes AdmobPikachu show the banner, and hides
 * UnitContainer while paused. Resume and back fade out, pop the activity, restore the units and
 * raise UserUnpaused; Exit loads the Menu scene and activates it after the fade.
 */
using Pi;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PauseActivity : PopUpActivityBase
{
    public GameObject UnitContainer;
    bool _lockButton;
    protected override void OnStart()
    {
        base.OnStart();
        G.RaiseEvent("UserPaused");
        UnitContainer = GameObject.Find("UnitContainer");

        UnitContainer.SetActive(false);
        StartCoroutine(StartFadeIn());
        G.SetVar("LastRound", currentLevel.LevelRound.ToString());
    }

    IEnumerator StartFadeIn()
    {
        _lockButton = true;
        yield return StartCoroutine(FadeIn(0.2f, 0.3f, false));
        _lockButton = false;
    }

    public void HandleResumeClick()
    {
        OnBackButton();
    }

    public void HandleExitClick()
    {
        AsyncOperation ao = Application.LoadLevelAsync("Menu");
        ao.allowSceneActivation = false;
        StartCoroutine(FadeOut(0.3f, 0.3f, delegate
        {
            G.RaiseEvent("UserUnpaused");
            ao.allowSceneActivation = true;
        }, false));
    }
    protected override void OnBackButton()
    {
        base.OnBackButton();
        // Ignores presses while the fade-in runs or a close is already under way, so only one
        // fade-out can start.
        if (_lockButton)
        {
            return;
        }

        _lockButton = true;
        StartCoroutine(FadeOut(0.2f, 0.2f, delegate
        {
            G.App.PopActivity();
            UnitContainer.SetActive(true);
			G.RaiseEvent("UserUnpaused");
        },false));
    }
}

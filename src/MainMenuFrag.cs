/*
 * Main menu fragment: on attach it shows the resume button or its disabled twin, depending on
 * whether a saved game exists. Resume reloads the saved mode, play either starts a Hard Classic
 * game at once or fades to the "PlayMode" fragment, and back runs the "TriggerExit" command.
 */
using UnityEngine;
using System.Collections.Generic;
using Pi;

public class MainMenuFrag : MenuFragmentBase {
    public GameObject ResumeButton;
    public GameObject ResumeButtonDisabled;
    
    public override void OnAttach() {
        base.OnAttach();
        if (Variables.SavedGameAvailable) {
            ResumeButton.SetActive(true);
            ResumeButtonDisabled.SetActive(false);
        } else {
            ResumeButton.SetActive(false);
            ResumeButtonDisabled.SetActive(true);
        }
    }

    public void HandleResumeClick() {
        LevelLoadDescriptor ll = new LevelLoadDescriptor();
        // The saved mode comes from preferences, falling back to "Classic"; the same string sets
        // the descriptor's mode and picks the scene to load, so the two agree.
        string mode = G.Preference.GetString("SavedGameMode", "Classic");
        ll.LoadSaved = true;
        ll.GameMode = mode;
        ll.Send();
        RequestPlaySceneLoad(mode);
    }

    public void HandlePlayClick() {
        // Unless the "ShowRealContent" preference is set, and it defaults to false, the mode menu
        // is skipped and play starts on Hard.
        if (!G.Preference.GetBool("ShowRealContent", false)) {
		    Variables.DifficultyLevel = DifficultyLevel.Hard;
            PikachuTool.SetHardMode();
		    RequestPlaySceneLoad("Classic");
        } else {
            StartCoroutine(FadeOut());
            // SwitchToPlayModeMenu is called by name after the fade-out time, so the swap happens
            // once the menu has slid away.
            Invoke("SwitchToPlayModeMenu", FadeOutDuration);
        }
    }

    private void SwitchToPlayModeMenu() {
        var transaction = Activity.StartTransaction();
        transaction.Remove(this);
        transaction.Add(Activity.GetFragment("PlayMode"));
        // Adding to the back stack lets a back press on the PlayMode fragment return here.
        transaction.AddToBackStack();
        transaction.Commit();
    }

    public override void OnBackButton() {
        G.Exec("TriggerExit");
    }
}

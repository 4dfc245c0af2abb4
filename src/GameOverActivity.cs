/*
 * Runs the game-over popup: it plays the lose sound, stops music, deletes the saved level, updates
 * and reports the high score for the level's difficulty and mode, and shows a time-out or no-move
 * message. After 1.5 seconds it raises Lose, which AdmobPikachu answers with an interstitial.
 * Restart sets the play mode again and pops the activity; Exit loads the Menu scene but lets it
 * activate only after the fade-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pi;

public class GameOverActivity : PopUpActivityBase
{
	protected override void OnStart(){
		base.OnStart();
		SoundManager.PlaySFX("onet_gameover");
		SoundManager.SetCrossDuration(1f);
		SoundManager.StopMusic();
		Variables.CurrentLevel = null;
		Level.DeleteSavedData();
		// The stored score is replaced only when this run beats it; the reported score is the
		// larger of the two.
		int highScore = PikachuTool.GetHighScore(currentLevel.DifficultyLevel, currentLevel.GameMode);
        if (currentLevel.Score > highScore)
        {
            highScore = currentLevel.Score;
            PikachuTool.SetHighScore(currentLevel.DifficultyLevel, currentLevel.GameMode, highScore);
        }
        PikachuTool.ReportsScore(currentLevel.GameMode, highScore);
		G.SetVar("HighScore",highScore.ToString());
		G.SetVar("LastRound", currentLevel.LevelRound.ToString());
		G.SetVar("GrowScore", currentLevel.Score.ToString());
		// Remaining time at or below Epsilon counts as a loss by time-out; any other loss is
		// blamed on no moves left.
		if (currentLevel.TimeRemain <= Mathf.Epsilon){
			MessageDisplay.Instance.ShowMessage(Translate.LoseTimeOut, 0.6f, 1, 0.6f);
		}
		else{
			MessageDisplay.Instance.ShowMessage(Translate.LoseNoMove, 0.6f, 1, 0.6f);
		}
        HideButtons();
        StartCoroutine(FadeIn(1, 0.8f, true));
		StartCoroutine(DelayLose());
		MainObject.transform.localPosition = 1000f*Vector3.left;
    }

	private IEnumerator DelayLose(){
		yield return new WaitForSeconds(1.5f);
		G.RaiseEvent("Lose", null, currentLevel);
		StartCoroutine(WaitAds(3f));
	}

    public void HandleRestart()
    {
		// In Classic, any difficulty other than Normal selects hard mode; modes other than Classic
		// and Frenzy leave the mode unchanged.
		if (currentLevel.GameMode == "Classic"){
			if (currentLevel.DifficultyLevel == DifficultyLevel.Normal)
                PikachuTool.SetNormalMode();
			else PikachuTool.SetHardMode();
		}else if(currentLevel.GameMode == "Frenzy"){
			PikachuTool.SetFrenzyMode();
		}
		StartCoroutine(FadeOut(0.8f, 0.3f, delegate{
			G.App.PopActivity();
		}, true));
    }

    public void HandleExit()
    {
		AsyncOperation ao = Application.LoadLevelAsync("Menu");
		ao.allowSceneActivation = false;
        StartCoroutine(FadeOut(0.3f, 0.8f, delegate
        {
			G.RaiseEvent("UserUnpaused");
            ao.allowSceneActivation = true;
        }, true));
        
    }

}

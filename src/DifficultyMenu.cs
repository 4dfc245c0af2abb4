/*
 * Menu fragment whose two choices store the difficulty, set PikachuTool's matching mode and
 * request the Classic play scene; back fades the menu out and then pops the back stack.
 */
using UnityEngine;

public class DifficultyMenu : MenuFragmentBase {
    public override void OnBackButton() {
        StartCoroutine(FadeOut());
        // Back is called by name through Invoke, so renaming it breaks this silently; the pop
        // waits FadeInDuration seconds.
        Invoke("Back", FadeInDuration);
    }

    private void Back() {
        Activity.PopBackStack();
    }

    public void ChooseNormal() {
	    Variables.DifficultyLevel = DifficultyLevel.Normal;
        PikachuTool.SetNormalMode();
      	RequestPlaySceneLoad("Classic");
    }

    public void ChooseHard() {
        Variables.DifficultyLevel = DifficultyLevel.Hard;
        PikachuTool.SetHardMode();
        RequestPlaySceneLoad("Classic");
    }
}

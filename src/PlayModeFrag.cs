using UnityEngine;
using System.Collections;

public class PlayModeFrag : MenuFragmentBase {
    public GameObject HomeButtom;
    public GameObject ComingSoon;

    public override void OnBackButton() {
        StartCoroutine(FadeOut());
        Invoke("Back", FadeOutDuration);
    }

    private void Back() {
        Activity.PopBackStack();
    }

    public void ChooseNormal() {
        Variables.DifficultyLevel = DifficultyLevel.Normal;
        PikachuTool.SetNormalMode();
        RequestPlaySceneLoad("Classic");
    }

    public void ChooseClassic() {
        Variables.DifficultyLevel = DifficultyLevel.Hard;
        PikachuTool.SetHardMode();
        RequestPlaySceneLoad("Classic");
    }

    public void ChooseFrenzy() {
        PikachuTool.SetFrenzyMode();
        RequestPlaySceneLoad("Frenzy");
    }

    public void ChooseAdventure() {
        ComingSoon.SetActive(true);
        ComingSoon.GetComponent<UILabel>().alpha = 1.0f;
        StopAllCoroutines();
        StartCoroutine(HideComingSoon());
    }

    private IEnumerator HideComingSoon() {
        yield return new WaitForSeconds(2);
        float elapsed = 0;
        while (elapsed < 1) {
            elapsed += Time.deltaTime;
            ComingSoon.GetComponent<UILabel>().alpha = 1 - elapsed;
            yield return null;
        }
        ComingSoon.SetActive(false);
    }

    public override void OnAttach() {
        base.OnAttach();
        HomeButtom.SetActive(true);
    }

    public override void OnDetach() {
        base.OnDetach();
        HomeButtom.SetActive(false);
    }
}

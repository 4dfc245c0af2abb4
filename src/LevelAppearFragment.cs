/*
 * Animates the units of a level dropping into place when this fragment is attached to a
 * PlayActivity. Each available unit is raised 2 units, then falls back over 0.4 s in a staggered
 * order while the time bar fills to the level's remaining fraction. At the end the fragment
 * removes itself and fires OnTransitionDone once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelAppearFragment : Pi.PiMonoFragment
{

    PlayActivity PlayActivity;
    List<Unit> _units;

    public override void OnAttach()
    {
        base.OnAttach();
        _units = (Activity as PlayActivity).UnitTable.GetAllUnitAvailable();
        StartCoroutine(Transit());
        MessageDisplay.Instance.ShowMessage(Translate.Round + " " + Variables.CurrentLevel.LevelRound + " " +
            Translate.Loaded, 0.7f,0.8f,0.5f);
    }

    IEnumerator Transit()
    {
        int length = _units.Count;
        Vector3[] startPos = new Vector3[length];
        float[] timeAdjust = new float[length];
        float translate = 2;
        float totalDuration = 1.4f;
        float transitDuration = 0.4f;

        for (int i = 0; i < length; i++)
        {
            _units[i].transform.position += translate*Vector3.up;
            startPos[i] = _units[i].transform.position;
            // The delay shrinks as the index grows, so later units fall first. Example: with 4
            // units the delays are 1.0, 0.75, 0.5 and 0.25 s, and unit 0 finishes at 1.0 + 0.4 =
            // 1.4 s, the total duration.
            timeAdjust[i] = (1 - (float)i / length) * (totalDuration - transitDuration);
        }
        yield return new WaitForSeconds(0.5f);
        float start = Time.time;
        float elapsed = 0;
        var targetFilled = Variables.CurrentLevel.TimeRemain/Variables.CurrentLevel.TimeLimit;
        while (elapsed < totalDuration)
        {
            // The bar grows from 0 to TimeRemain/TimeLimit over the whole transition.
            Pi.G.SetVar("TimeBarFilledAmount", targetFilled * elapsed / totalDuration);
            for (int i = 0; i < length; i++)
            {
                float t = elapsed - timeAdjust[i];
                if (t > 0)
                {
                    if (t < transitDuration)
                    {
                        float res = Pi.EasingFunction.QuintEaseOut(t, 0, translate, transitDuration);
                        _units[i].transform.position = startPos[i] + res * Vector3.down;
                    }
                    else
                    {
                        _units[i].transform.position = startPos[i] + translate*Vector3.down;
                    }
                }
            }
            elapsed = Time.time - start;
            yield return null;
        }
        _units.Clear();
        Activity.RemoveFragment(this);
        if (OnTransitionDone != null)
        {
            OnTransitionDone();
            // Cleared after the call, so subscribers run only once.
            OnTransitionDone = null;
        }
    }

    public event System.Action OnTransitionDone;
}

/*
 * Static helpers that turn a difficulty choice into a LevelLoadDescriptor sized to the screen, and
 * that store, read and report high scores. SetNormalMode and SetHardMode pick a column count from
 * the screen width and pass it to SetDifficultyMode, which fits rows into the play canvas.
 * SetFrenzyMode sends a fixed descriptor with no grid size. High scores live in PlayerPrefs under
 * one key per mode, and ReportsScore pushes a score to the matching Social leaderboard.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PikachuTool
{
    public static bool IsLowRes()
    {
        // Screens narrower than 700 pixels count as low resolution; the same test picks the "_low"
        // theme folders in Variables.CurrentTheme.
        return Screen.width < 700;
    }

    public static void SetNormalMode ()
    {
        int colNum = PikachuTool.IsLowRes () ? 10 : 14;
        PikachuTool.SetDifficultyMode (DifficultyLevel.Normal, colNum);
    }

    public static void SetHardMode ()
    {
        int colNum = PikachuTool.IsLowRes () ? 12 : 16;
        PikachuTool.SetDifficultyMode (DifficultyLevel.Hard, colNum);
    }

    public static void SetFrenzyMode()
    {
        new LevelLoadDescriptor()
        {
            GameMode = "Frenzy",
            Round = 1,
            UniqueUnitCount = 30,
            Shuffle = 2,
            Hint = 2
        }.Send ();
    }

    private static void SetDifficultyMode(DifficultyLevel mode, int targetColNum)
    {
        Rect playCanvas = Variables.PlayCanvas;
        float w = Screen.width * playCanvas.width;
        float h = Screen.height * playCanvas.height;
        // Cells are square and a row keeps half a cell of margin, so the width holds targetColNum
        // + 0.5 cells, and the same half cell comes off the height. Example: 1080 × 1920 pixels
        // with canvas height 0.92 and 14 columns gives cellW ≈ 74.5, restH ≈ 1729 and 23 rows
        // before the cap.
        float cellW = w / (targetColNum + 0.5f);
        float restH = h - 0.5f * cellW;
        int rowNum = Mathf.FloorToInt (restH / cellW);

        if (rowNum > 9)
            rowNum = 9;

        // The unique tile count grows with grid area, from 26% of the default at zero cells to
        // 100% at 128 cells. Example: 9 × 14 = 126 cells gives 32 × (0.74 × 126 / 128 + 0.26) ≈
        // 31.6, rounded to 32.
        int uniqueUnitCount = Mathf.RoundToInt (Variables.DefaultUniqueCount * (0.74f * rowNum * targetColNum / 128f + 0.26f));
        new LevelLoadDescriptor ()
        {
            Round = 1,
            NumCol = targetColNum,
            NumRow = rowNum,
            UniqueUnitCount = uniqueUnitCount,
            Shuffle = Variables.InitShuffleCount,
            Hint = Variables.InitHintCount,
            DifficultyLevel = mode
        }.Send ();
    }

    /// <summary>
    /// Classic and empty modes keep separate Normal and Hard records; every other mode shares the
    /// "frhs" key, and SetHighScore uses the same mapping.
    /// </summary>
    public static int GetHighScore (DifficultyLevel mode, string GameMode)
    {
        if ((GameMode == "Classic") || (GameMode == string.Empty))
        {
            if (mode == DifficultyLevel.Normal)
                return PlayerPrefs.GetInt ("hs");

            return PlayerPrefs.GetInt ("hs_hard");
        }

        return PlayerPrefs.GetInt ("frhs");
    }

    public static void SetHighScore (DifficultyLevel mode, string GameMode, int score)
    {
        if ((GameMode == "Classic") || (GameMode == string.Empty))
        {
            if (mode == DifficultyLevel.Normal)
                PlayerPrefs.SetInt ("hs", score);
            else
                PlayerPrefs.SetInt ("hs_hard", score);
        }
        else
            PlayerPrefs.SetInt ("frhs", score);
    }

    public static void ReportsScore(string GameMode, int highScore)
    {
        if (!Social.Active.localUser.authenticated) {
            Debug.Log ("Can not Reports score, local user is not authenticated");
            return;
        }

        string scoreBoardId = string.Empty;
        if ((GameMode == "Classic") || (GameMode == string.Empty))
            scoreBoardId = Variables.ClassicScoreBoardID;
        else if (GameMode == "Frenzy")
            scoreBoardId = Variables.FrenzyScoreBoardID;

        Debug.Log ("Reporting score " + highScore +
        " on leaderboard " + scoreBoardId);

        Social.ReportScore (highScore, scoreBoardId, success => 
            {
                Debug.Log (success ? "Reported score successfully" : "Failed to report score");
            });
    }
}

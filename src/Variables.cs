/*
 * Game-wide constants for scoring, timing, starting hints and shuffles, plus static state shared
 * between scenes and settings backed by PlayerPrefs.
 */
using UnityEngine;

public static class Variables
{
    public const int ScorePerConnect = 10;
    public const float DelayOnConnect = 0.4f;
    public const float MagnetTransitionTime = 0.5f;
    public const float GravityTime = 0.25f;
    public const float DefaultTimeLimit = 360;
    public const float ComboTime = 3;

    public const string ClassicScoreBoardID = "YOUR_CLASSIC_LEADERBOARD_ID";
    public const string FrenzyScoreBoardID = "YOUR_FRENZY_LEADERBOARD_ID";

    public const int DefaultUniqueCount = 32;
    public const int InitHintCount = 9;
    public const int InitShuffleCount = 6;

    public static Level CurrentLevel;
    public static LevelLoadDescriptor LevelLoadDescriptor;
    /// <summary>
    /// Normalized play area as fractions of the screen; the sizing code uses only its width 1 and
    /// height 0.92.
    /// </summary>
    public static Rect PlayCanvas = new Rect (0, 0.08f, 1, 0.92f);

    public static bool SavedGameAvailable
    {
        get
        {
            // Stored as 1 or 0 in PlayerPrefs; a missing key reads as 0, which means false.
            return PlayerPrefs.GetInt ("SaGaAva") > 0;
        }
        set
        {
            PlayerPrefs.SetInt ("SaGaAva", value ? 1 : 0);
        }
    }

    public static string CurrentTheme
    {
        get
        { 
            string theme = PlayerPrefs.GetString ("theme");
            // Every theme except "Default" switches to its "_low" folder on screens under 700
            // pixels wide.
            if ((theme != "Default") && (PikachuTool.IsLowRes()))
                theme += "_low";
            
            return theme;
        }
        set 
        {
            PlayerPrefs.SetString ("theme", value);
        }
    }

    public static bool MayUseCharPixelPerfect = true;
    public static bool CollectUnitSetRandom = true;
    /// <summary>
    /// Number of tile templates built per theme; every UnitID must stay below it.
    /// </summary>
    public static int CurrentThemeSize = 36;
    public static DifficultyLevel DifficultyLevel = DifficultyLevel.Normal;
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>One short test a job of shared/JOBS.md, run through the start's scenes and commands.</summary>
public class JobTests
{
    static void ClearBoard(PlayActivity play)
    {
        var level = Variables.CurrentLevel;
        for (int i = 0; i < 200 && !level.Won; i++)
        {
            if (play.UnitTable.GetHint().Key == null) { Do("wait 2"); continue; }
            PlayPair(play);
        }
    }

    [Fact]
    public void StartSceneShowsLoadingWaitsForTheDelayThenLoadsTheMenu()
    {
        Start();
        Assert.Contains("text LoadingText: Loading.", Do("screen"));
        Do("wait 3");
        Assert.Equal("Start", Application.loadedLevelName);
        Do("wait 2");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void FirstRunAsksGeoIPAllowedOtherAndNoAnswer()
    {
        Country = "US";
        Start(firstRun: true);
        Do("wait 9");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(Pi.G.Preference.GetBool("ShowRealContent"));
        Assert.False(Pi.G.Preference.GetBool("PlayFirstTime", true));
        Assert.True(Active("RealTitle"));

        Country = "FR";
        Start(firstRun: true);
        Do("wait 9");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.False(Pi.G.Preference.GetBool("ShowRealContent"));
        Assert.True(Active("FakeTitle"));

        Country = null;
        Start(firstRun: true);
        Do("wait 12");
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Contains("label LabelError", Do("screen"));
        Country = "US";
        Do("wait 12");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void MainMenuAnimatesPlaysMusicRatesAndExitsOnBack()
    {
        int started = 0;
        Start();
        Pi.G.AddEventHandler("MainMenuStarted", e => started++);
        Pi.G.Preference.SetBool("ShowRealContent", true);
        Do("wait 6");
        Assert.Equal(1, started);
        Assert.Contains("Sound: music menu_music", Printed());
        Assert.True(Active("ResumeButtonDisabled"));
        Assert.False(Active("ResumeButton"));
        Do("click RateUsButton");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.tilematch", Printed());
        Do("back");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PlayButtonSlidesToModesWithRealContentAndStartsClassicHardWithout()
    {
        ToMenu();
        Do("click PlayButton"); Do("wait 1");
        Assert.Contains("NormalButton ClassicButton FrenzyButton AdventureButton", Do("screen"));
        Do("back"); Do("wait 1");
        Assert.Contains("PlayButton", Do("screen"));
        Assert.DoesNotContain("NormalButton", Do("screen"));

        ToMenu(real: false);
        Do("click PlayButton"); Do("wait 2");
        Assert.Equal("Play_fake", Application.loadedLevelName);
        Assert.Equal(DifficultyLevel.Hard, Variables.CurrentLevel.DifficultyLevel);
        Assert.Equal(16, Variables.CurrentLevel.NumCol);
    }

    [Fact]
    public void ModeMenuStartsFrenzyAndShowsComingSoonForAdventure()
    {
        ToMenu();
        Do("click PlayButton"); Do("wait 1");
        Do("click AdventureButton");
        Assert.True(Active("ComingSoon"));
        Do("wait 3.5");
        Assert.False(Active("ComingSoon"));
        Do("click FrenzyButton"); Do("wait 2");
        Assert.Equal("PlayFrenzy", Application.loadedLevelName);
        Assert.Equal("Frenzy", Variables.CurrentLevel.GameMode);
    }

    [Fact]
    public void ClassicMatchScoresTenWrongPairNotHintAndShuffleCountDown()
    {
        var play = ToClassic();
        Assert.Equal(DifficultyLevel.Normal, Variables.CurrentLevel.DifficultyLevel);
        Assert.Equal(14, Variables.CurrentLevel.NumCol);
        Do("click HintButton");
        Assert.Equal("8", Label("Hints"));
        Assert.Equal(2, Do("board").Split('\n').Count(l => l.EndsWith("(marked)")));
        var before = Units().Select(u => u.UnitID).OrderBy(i => i).ToList();
        Do("click ShuffleButton"); Do("wait 1");
        Assert.Equal("5", Label("Shuffles"));
        Assert.Equal(before, Units().Select(u => u.UnitID).OrderBy(i => i).ToList());
        int count = Units().Count;
        PlayPair(play);
        Assert.Equal("000010", Label("Score"));
        Assert.Equal(count - 2, Units().Count);

        var units = Units();
        var a = units[0];
        var b = units.First(u => u.UnitID != a.UnitID);
        Tap(a); Tap(b); Do("wait 1");
        Assert.Equal("000010", Label("Score"));
        Assert.Equal(count - 2, Units().Count);

    }

    [Fact]
    public void ClearingTheBoardWinsCountsTheBonusSwapsTheBackgroundAndGoesOn()
    {
        var play = ToClassic();
        var bg = GameObject.FindGameObjectWithTag("BG").GetComponent<SpriteRenderer>();
        var firstBg = bg.sprite;
        ClearBoard(play);
        Assert.Contains("LevelCompleteActivity", Do("screen"));
        var level = Variables.CurrentLevel;
        Assert.True(level.Score >= 10 * 49 + 100);
        Assert.NotSame(firstBg, bg.sprite);
        Do("wait 6");
        Assert.Equal(level.Score.ToString(), Label("GrowScore"));
        Do("click NextLevelButton"); Do("wait 2");
        Assert.Equal(2, Variables.CurrentLevel.LevelRound);
    }

    [Fact]
    public void TimeOutEndsTheGameKeepsTheHighScoreAndReportsIt()
    {
        ToMenu();
        Do("click LeaderboardButton");
        Do("click PlayButton"); Do("wait 1"); Do("click NormalButton"); Do("wait 4");
        PlayPair(Find<PlayActivity>());
        Do("click PauseButton"); Do("wait 1"); Do("click ResumeButton"); Do("wait 1");
        Assert.True(Variables.SavedGameAvailable);
        Printed();
        Do("wait 370");
        Assert.Contains("GameOverActivity", Do("screen"));
        Assert.Equal("10", Label("HighScore"));
        Assert.Equal(10, PikachuTool.GetHighScore(DifficultyLevel.Normal, "Classic"));
        Assert.Equal(0, PikachuTool.GetHighScore(DifficultyLevel.Hard, "Classic"));
        Assert.Contains("Social: score 10 reported to " + Variables.ClassicScoreBoardID, Printed());
        Assert.False(Variables.SavedGameAvailable);
        Do("wait 3");
        Do("click RestartButton"); Do("wait 2");
        Assert.Equal("000000", Label("Score"));
        Assert.False(Variables.CurrentLevel.Lost);
    }

    [Fact]
    public void PauseSavesHidesTheTilesShowsTheBannerAndResumesOrExits()
    {
        ToClassic();
        Printed();
        Do("back"); Do("wait 1");
        Assert.Contains("PauseActivity", Do("screen"));
        Assert.False(Active("UnitContainer"));
        Assert.Contains("Ads: banner banner shown", Printed());
        Assert.True(Variables.SavedGameAvailable);
        Do("click ResumeButton"); Do("wait 1");
        Assert.True(Active("UnitContainer"));
        Assert.DoesNotContain("PauseActivity", Do("screen"));
        Do("click PauseButton"); Do("wait 1");
        Do("click ExitButton"); Do("wait 2");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(Active("ResumeButton"));
    }

    [Fact]
    public void ResumeAfterARestartBringsTheSameBoardBack()
    {
        var play = ToClassic();
        PlayPair(play);
        string board = Do("board");
        Do("quit");
        Start(keepPrefs: true);
        Do("wait 6");
        Do("click ResumeButton"); Do("wait 4");
        Assert.Equal(board, Do("board"));
        Assert.Equal("000010", Label("Score"));
    }

    [Fact]
    public void SoundTogglesMuteAndShowTheirState()
    {
        ToMenu();
        Do("click MusicOnButton");
        Assert.True(Pi.G.Audio.IsMusicMuted);
        Assert.True(Active("MusicOffButton"));
        Do("click SFXOnButton");
        Assert.True(Pi.G.Audio.IsSFXMuted);
        Do("click MusicOffButton");
        Assert.False(Pi.G.Audio.IsMusicMuted);
        Assert.True(Active("MusicOnButton"));
    }

    [Fact]
    public void LeaderboardButtonSignsInAndShowsTheBoard()
    {
        ToMenu();
        Printed();
        Do("click LeaderboardButton");
        string printed = Printed();
        Assert.Contains("Social: signed in", printed);
        Assert.Contains("Social: leaderboard", printed);
        Assert.True(Pi.G.Preference.GetBool("UserIdentified"));
    }

    [Fact]
    public void HelpShowsAndHidesAndTheRoundMessageFades()
    {
        ToMenu();
        Do("click PlayButton"); Do("wait 1"); Do("click NormalButton"); Do("wait 1.5");
        Assert.Equal("Level 1 dibuka...", Label("MessageLabel"));
        Assert.True(Active("Message"));
        Do("wait 3");
        Assert.False(Active("Message"));
        Do("click HelpButton");
        Assert.True(Active("Help"));
        Do("click HelpCloseButton");
        Assert.False(Active("Help"));
    }

    [Fact]
    public void FrenzyCombosScoreMoreAndTheNextLevelStartsByItself()
    {
        var play = ToFrenzy();
        var level = Variables.CurrentLevel;
        var gained = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            int score = level.Score;
            PlayPair(play);
            gained.Add(level.Score - score);
        }
        Assert.Equal(new[] { 5, 7, 9, 11 }, gained);
        Assert.Contains("Vibration: 200 ms", Printed());
        ClearBoard(play);
        Do("wait 2");
        Assert.Equal(2, Variables.CurrentLevel.LevelRound);
        Assert.True(Units().Count > 0);
    }

    [Fact]
    public void FrenzyMakerBuildsAndPrintsATemplate()
    {
        Start("FrenzyMaker");
        Do("gui 3");
        string text = Do("gui 16");
        Assert.StartsWith("000100000000000|010000000000000|", text.Split("text: ")[1]);
        Do("gui 120"); Do("wait 0.1");
        Assert.StartsWith("000000000000000|000000000000000|", Do("gui").Split("text: ")[1]);
    }
}

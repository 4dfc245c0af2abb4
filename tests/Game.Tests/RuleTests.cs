using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules the jobs rest on, through the game's own UnitTable on a started Play scene.</summary>
public class RuleTests
{
    /// <summary>A table from rows of '.' (empty), 'a' (tile 0) and any other letter (a tile of its own id).</summary>
    static UnitTable Table(int round, params string[] rows)
    {
        var play = Find<PlayActivity>() ?? ToClassic();
        var level = new Level { NumRow = rows.Length, NumCol = rows[0].Length, LevelRound = round, ShuffleRemain = 1 };
        int id = 1;
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                if (rows[y][x] != '.')
                    level.UnitReferences.Add(new UnitReference(rows[y][x] == 'a' ? 0 : id++) { TableX = x, TableY = y });
        level.RemainUnitCount = level.UnitReferences.Count;
        var table = new UnitTable();
        table.Create(level, play.SpriteCollection, new GameObject("Board"));
        return table;
    }

    /// <summary>Touches the two 'a' tiles; the path's point count, or 0 when refused.</summary>
    static int Connect(params string[] rows)
    {
        var table = Table(1, rows);
        var pair = table.GetAllUnitAvailable().Where(u => u.UnitID == 0).ToList();
        int connected = 0;
        table.ConnectUnit += (from, to) => connected++;
        table.HandleUnitTouch(pair[0]);
        table.HandleUnitTouch(pair[1]);
        return connected == 1 ? table.Path.Count : 0;
    }

    [Fact]
    public void PathsJoinPairsWithAtMostThreeSegmentsAroundTheBorderToo()
    {
        Assert.Equal(2, Connect("a.a"));
        Assert.Equal(3, Connect("a.", "xa"));
        Assert.Equal(4, Connect("a.x", "x.x", "x.a"));
        Assert.Equal(4, Connect("xxx", "axa"));
        Assert.Equal(4, Connect("xa", "xx", "xa"));
        Assert.Equal(0, Connect("xxxxx", "xaxax", "xxxxx"));
        string[] threeTurns = { "xxxxx", "xa.xx", "xx..x", "xxxax", "xxxxx" };
        Assert.Equal(0, Connect(threeTurns));
        Assert.Null(Table(1, threeTurns).GetHint().Key);
    }

    [Fact]
    public void GravityMovesTilesTheRoundsWayAndLosesNone()
    {
        var expected = new Dictionary<int, string>
        {
            [1] = "0,1 1,1 1,2", [2] = "1,1 2,1 2,2", [3] = "0,1 0,2 1,1",
            [4] = "0,0 1,0 1,1", [5] = "0,3 1,2 1,3", [6] = "0,0 1,0 1,3",
            [7] = "0,1 2,1 2,2", [18] = "0,0 1,2 1,3", [21] = "0,1 1,1 2,2", [22] = "0,1 1,1 1,2",
        };
        foreach (var round in expected)
        {
            var table = Table(round.Key, ".x..", ".xx.", "....");
            table.CompleteConnect(true);
            var cells = table.GetAllUnitAvailable().Select(u => u.TableY + "," + u.TableX).OrderBy(c => c);
            Assert.Equal(round.Value, string.Join(" ", cells));
        }
    }

    [Fact]
    public void ShuffleKeepsTheSameTilesAndTheirSprites()
    {
        var table = Table(1, "aa.", "xyz");
        var ids = table.GetAllUnitAvailable().Select(u => u.UnitID).OrderBy(i => i).ToList();
        table.Shuffle(out var list, out _, out _);
        Assert.Equal(ids, list.Select(u => u.UnitID).OrderBy(i => i));
        var sprites = Find<PlayActivity>().SpriteCollection.SpriteList;
        Assert.All(list, u => Assert.Same(sprites[u.UnitID], u.GetComponent<SpriteRenderer>().sprite));
    }

    [Fact]
    public void SavedLevelReadsBackWholeButALostOneIsNotSaved()
    {
        Start();
        var level = Level.CreateLevel(new LevelLoadDescriptor { NumRow = 2, NumCol = 4, UniqueUnitCount = 3, Round = 5, Score = 70, Hint = 4, Shuffle = 2, DifficultyLevel = DifficultyLevel.Hard });
        level.HintUsed = 5;
        level.ShuffleUsed = 4;
        string Of(Level l) => string.Join(";", l.Score, l.HintRemain, l.HintUsed, l.ShuffleRemain, l.ShuffleUsed, l.LevelRound, l.DifficultyLevel, l.RemainUnitCount, l.TimeRemain, l.NumRow, l.NumCol,
            string.Join(" ", l.UnitReferences.Select(u => u.UnitID + "@" + u.TableY + "," + u.TableX)));
        level.Save();
        var read = Level.LoadSaved();
        Assert.Equal(Of(level), Of(read));
        read.Lost = true;
        read.Score = 1;
        read.Save();
        Assert.Equal(70, Level.LoadSaved().Score);
    }

    [Fact]
    public void FrenzyTemplatePlacesPairsOnItsOnes()
    {
        var level = Level.CreateFrenzyLevel(new LevelLoadDescriptor { Matrix = "0110|1001|0110", Round = 1 });
        Assert.Equal((3, 4, 6), (level.NumRow, level.NumCol, level.RemainUnitCount));
        Assert.Equal("0,1 0,2 1,0 1,3 2,1 2,2", string.Join(" ", level.UnitReferences.Select(u => u.TableY + "," + u.TableX)));
        Assert.All(level.UnitReferences.GroupBy(u => u.UnitID), g => Assert.Equal(0, g.Count() % 2));
    }

    [Fact]
    public void FrenzyComboStartsOverAfterAThreeSecondGapAndStopsAtTwelve()
    {
        var play = ToFrenzy();
        var level = Variables.CurrentLevel;
        int Gained()
        {
            int score = level.Score;
            PlayPair(play);
            return level.Score - score;
        }
        Gained(); Gained();
        Do("wait 2.5");
        Assert.Equal(5, Gained());
        level.ComboLevel = 12;
        Assert.Equal(27, Gained());
        Assert.Equal(12, level.ComboLevel);
    }

    [Fact]
    public void GameOverKeepsAHigherHighScoreAndEachModeHasItsOwn()
    {
        ToFrenzy();
        PlayerPrefs.SetInt("frhs", 1000);
        Do("wait 200");
        Assert.Contains("GameOverActivity", Do("screen"));
        Assert.Equal("1000", Label("HighScore"));
        Assert.Equal(1000, PikachuTool.GetHighScore(DifficultyLevel.Normal, "Frenzy"));
        Assert.Equal(0, PikachuTool.GetHighScore(DifficultyLevel.Normal, "Classic"));
    }

    [Fact]
    public void GeoIPTakesUnknownAsAnotherCountryAndAnEmptyOrUnreadableReplyAsNoAnswer()
    {
        Country = "UNKNOWN";
        Start(firstRun: true);
        Do("wait 9");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.False(Pi.G.Preference.GetBool("ShowRealContent", true));
        Country = "";
        Start(firstRun: true);
        Do("wait 12");
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Contains("label LabelError", Do("screen"));
        Body = "<html>Service Unavailable</html>";
        Start(firstRun: true);
        Do("wait 2");
        Assert.Contains("label LabelError", Do("screen"));
        Body = null;
        Country = "US";
    }
}

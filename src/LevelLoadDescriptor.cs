using System;

public class LevelLoadDescriptor {
    public bool LoadSaved;
    public int NumRow;
    public int NumCol;
    public int UniqueUnitCount;
    public int Round;
    public int Score;
    public int Shuffle;
    public int Hint;
    public int ComboLevel;
    public String GameMode = "Classic";
    public DifficultyLevel DifficultyLevel;

    // Frenzy mode option
    public int TemplateId;
    public string Matrix = string.Empty;

    public void LoadNextLevel(Level currentLevel) {
        Round = currentLevel.LevelRound + 1;
        LoadSaved = false;
        NumRow = currentLevel.NumRow;
        NumCol = currentLevel.NumCol;
        GameMode = currentLevel.GameMode;
        UniqueUnitCount = currentLevel.UniqueUnitCount;
        Score = currentLevel.Score;
        Shuffle = currentLevel.ShuffleRemain;
        Hint = currentLevel.HintRemain;
        DifficultyLevel = currentLevel.DifficultyLevel;
        ComboLevel = currentLevel.ComboLevel;
    }

    public void Send() {
        Variables.LevelLoadDescriptor = this;
    }
}

using Pi;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class Level {
    [XmlElement("t1")]
    public float TimeLimit;

    [XmlElement("t2")]
    public float TimeRemain;

    public int Score;
    public bool Won = false;
    public bool Lost = false;
    public int LevelRound;

    [XmlElement("d")]
    public DifficultyLevel DifficultyLevel;

    [XmlElement("r")]
    public int RemainUnitCount;

    // Extracted
    public int NumRow;
    public int NumCol;
    public String GameMode = "Classic";

    [XmlElement("h1")]
    public int HintRemain;

    [XmlElement("h2")]
    public int HintUsed;

    [XmlElement("s1")]
    public int ShuffleRemain;

    [XmlElement("s2")]
    public int ShuffleUsed;

    [XmlElement("u")]
    public readonly List<UnitReference> UnitReferences;

    [XmlElement("u1")]
    public int[] UnitIndices;

    [XmlElement("u2")]
    public int UniqueUnitCount;

    [XmlElement("c1")]
    public int ComboLevel;

    [XmlElement("c2")]
    public float ComboElapsed;

    [XmlElement("tid")]
    public int TemplateId;

    private static XmlSerializer _serializer;

    public Level() {
        UnitReferences = new List<UnitReference>();
    }

    // CLONING
    private Level(int numRow, int numCol) {
        NumRow = numRow;
        NumCol = numCol;
        UnitReferences = new List<UnitReference>();
    }

    public static void InitSerializer() {
        if (null == _serializer) {
            _serializer = new XmlSerializer(typeof(Level), new Type[] { typeof(List<UnitReference>), typeof(UnitReference), typeof(DifficultyLevel) });
            StringWriter sw = new StringWriter();
            PikachuTool.SetNormalMode();
            Level myLevel = CreateLevel(Variables.LevelLoadDescriptor);
            myLevel.UnitReferences.Add(new UnitReference());
            _serializer.Serialize(sw, myLevel);
            Variables.LevelLoadDescriptor = null;
        }
    }

    public void Save() {
        // Don't save if the players have already lost.
        if (Lost)
            return;
        InitSerializer();
        StringWriter sw2 = new StringWriter();
        _serializer.Serialize(sw2, this);
        G.Preference.SetString("saved", sw2.ToString());
        G.Preference.SetString("SavedGameMode", GameMode);
        Variables.SavedGameAvailable = true;
        G.Preference.SaveImmediate();
    }

    public static Level LoadSaved() {
        InitSerializer();
        using (TextReader tr = new StringReader(G.Preference.GetString("saved", string.Empty))) {
            try {
                object result = _serializer.Deserialize(tr);
                Variables.SavedGameAvailable = false;
                return (Level)result;
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
        }
        return null;
    }

    public static void DeleteSavedData() {
        G.Preference.DeleteKey("saved");
        Variables.SavedGameAvailable = false;
    }

    // Factory method
    public static Level CreateLevel(LevelLoadDescriptor descriptor) {
        int numCol = descriptor.NumCol;
        int numRow = descriptor.NumRow;
        Level level = new Level(numRow, numCol);

        // Extra round variables and extra scorings
        level.LevelRound = descriptor.Round;

        // Generate unit values
        List<int> allPossibleUnitIndices = new List<int>();
        int totalUnitCount = Variables.CollectUnitSetRandom ? Variables.CurrentThemeSize : descriptor.UniqueUnitCount;

        for (int i = 0; i < totalUnitCount; ++i) {
            allPossibleUnitIndices.Add(i);
        }

        // Random shuffling
        if (Variables.CollectUnitSetRandom) {
            int excessiveIndices = totalUnitCount - descriptor.UniqueUnitCount;
            for (int i = 0; i < excessiveIndices; i++) {
                allPossibleUnitIndices.RemoveAt(UnityEngine.Random.Range(0, allPossibleUnitIndices.Count));
            }
        }

        allPossibleUnitIndices.Shuffle(); // Random order

        level.UnitIndices = allPossibleUnitIndices.ToArray();

        // Make list of units, inner pair-wise
        int complimentaryCount = numRow * numCol;
        List<UnitReference> allUnits = new List<UnitReference>();
        for (int i = 0; i < complimentaryCount; i += 2) {
            int randomUnitIndex = (i / 2) % descriptor.UniqueUnitCount;
            allUnits.Add(new UnitReference(level.UnitIndices[randomUnitIndex]));
            allUnits.Add(new UnitReference(level.UnitIndices[randomUnitIndex]));
        }
        allUnits.Shuffle();

        for (int i = 0; i < numRow; ++i) {
            for (int j = 0; j < numCol; ++j) {
                int randomUnitIndex = UnityEngine.Random.Range(0, allUnits.Count);
                allUnits[randomUnitIndex].TableX = j;
                allUnits[randomUnitIndex].TableY = i;
                level.UnitReferences.Add(allUnits[randomUnitIndex]);
                allUnits.RemoveAt(randomUnitIndex);
            }
        }

        level.Score = descriptor.Score;
        level.HintRemain = descriptor.Hint;
        level.ShuffleRemain = descriptor.Shuffle;
        level.DifficultyLevel = descriptor.DifficultyLevel;
        level.RemainUnitCount = complimentaryCount;
        level.UniqueUnitCount = descriptor.UniqueUnitCount;
        level.TimeLimit = level.TimeRemain = numRow * numCol * Variables.DefaultTimeLimit / 128f - level.LevelRound;

        return level;
    }

    public static Level CreateFrenzyLevel(LevelLoadDescriptor descriptor) {
        string submittedLevel = descriptor.Matrix;

        // Count unit
        int complimentaryCount = 0;
        int lineLength = submittedLevel.IndexOf('|');
        int lineCount = 1;
        for (int i = 0; i < submittedLevel.Length; ++i) {
            if (submittedLevel[i] == '1') {
                complimentaryCount++;
                continue;
            }
            if (submittedLevel[i] == '|') {
                lineCount++;
                continue;
            }
        }

        Level level = new Level(lineCount, lineLength);
        level.GameMode = "Frenzy";

        // Extra round variables and extra scoring
        level.LevelRound = descriptor.Round;
        level.TemplateId = descriptor.TemplateId;
        level.Score = descriptor.Score;
        level.HintRemain = descriptor.Hint;
        level.ShuffleRemain = descriptor.Shuffle;
        level.RemainUnitCount = complimentaryCount;
        level.ComboLevel = descriptor.ComboLevel;

        // Calculate time limit
        int phase = level.LevelRound / 15;
        int subPhase = (level.LevelRound - 1)  % 15;
        level.TimeLimit = 100 - level.LevelRound;
        if (subPhase < 5)
            level.TimeLimit *= 0.6f;
        else if (subPhase < 10)
            level.TimeLimit *= 0.85f;
        level.TimeLimit += complimentaryCount / 2;
        level.TimeRemain = level.TimeLimit;

        // Unique Unit Count
        if (level.LevelRound == 11 || level.LevelRound == 26 || level.LevelRound == 31)
            level.UniqueUnitCount = 12;
        else if (level.LevelRound < 3)
            level.UniqueUnitCount = 10;
        else if (level.LevelRound < 5)
            level.UniqueUnitCount = 16;
        else
            level.UniqueUnitCount = 22 + phase * 5;


        // Generate unit values
        List<int> allPossibleUnitIndices = new List<int>();
        int totalUnitCount = Variables.CollectUnitSetRandom ? Variables.CurrentThemeSize : level.UniqueUnitCount;

        for (int i = 0; i < totalUnitCount; ++i) {
            allPossibleUnitIndices.Add(i);
        }

        // Random shuffling
        if (Variables.CollectUnitSetRandom) {
            int excessiveIndices = totalUnitCount - level.UniqueUnitCount;
            for (int i = 0; i < excessiveIndices; i++) {
                allPossibleUnitIndices.RemoveAt(UnityEngine.Random.Range(0, allPossibleUnitIndices.Count));
            }
        }

        allPossibleUnitIndices.Shuffle(); // Random order

        level.UnitIndices = allPossibleUnitIndices.ToArray();

        // Make list of units, inner pair-wise
        List<UnitReference> allUnits = new List<UnitReference>();
        for (int i = 0; i < complimentaryCount; i += 2) {
            int randomUnitIndex = (i / 2) % level.UniqueUnitCount;
            allUnits.Add(new UnitReference(level.UnitIndices[randomUnitIndex]));
            allUnits.Add(new UnitReference(level.UnitIndices[randomUnitIndex]));
        }
        allUnits.Shuffle();

        for (int i = 0; i < lineCount; ++i) {
            for (int j = 0; j < lineLength; ++j) {
                if (submittedLevel[i * (lineLength + 1) + j] == '1') {
                    int randomUnitIndex = UnityEngine.Random.Range(0, allUnits.Count);
                    allUnits[randomUnitIndex].TableX = j;
                    allUnits[randomUnitIndex].TableY = i;
                    level.UnitReferences.Add(allUnits[randomUnitIndex]);
                    allUnits.RemoveAt(randomUnitIndex);
                }
            }
        }
        return level;
    }

    // Clean up memory
    public void Destroy() {
        UnitReferences.Clear();
    }
}

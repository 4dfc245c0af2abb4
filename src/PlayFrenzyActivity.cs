/*
 * Frenzy-mode play screen. It makes sure a level descriptor with a board matrix exists, scores
 * each matched pair with a combo bonus, and animates the pair flying together along the connection
 * path into a bomb burst and a floating score label. A win picks the next board from the built-in
 * templates, banded by round, and starts it a second later. _scoreGained passes a match's points
 * from HandleUnitConnected through UnitMagnetTransition to GainScoreTween, and the shown score is
 * refreshed only when a label reaches its target. Each template is eight rows of fifteen
 * characters joined by '|'.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayFrenzyActivity : PlayActivity {
    /// <summary>
    /// Shared by every match: UnitMagnetTransition moves it to the meeting point, shows its
    /// renderer, plays "bom" and hides it again after 0.48 seconds.
    /// </summary>
    public Animator BombAnim;
    /// <summary>
    /// Indexed by combo level minus 4 and clamped to the last entry, so level 4 shows the first
    /// sprite and any level past the end of the list shows the last.
    /// </summary>
    public List<Sprite> ComboSprites;
    public GameObject Combo; // 2DUISprite
    /// <summary>
    /// Template label cloned for each match's "+N" text; each clone is destroyed after its tween.
    /// </summary>
    public GameObject GainScore; // Label
    /// <summary>
    /// Used to find the score label's target, the viewport point (0.9, 0.92) at the near clip
    /// plane.
    /// </summary>
    public Camera UICamera;
    /// <summary>
    /// Completed levels are logged only when both this flag and the global analytics setting are
    /// on.
    /// </summary>
    public bool EnableLevelAnalytics = false;
    
    /// <summary>
    /// Holds the points from the latest match. GainScoreTween reads it when its label is created;
    /// UnitMagnetTransition keeps its own match's points and puts them back just before that.
    /// </summary>
    private int _scoreGained;
    /// <summary>
    /// Stays null until the first combo tween; once it is set, each new combo stops the running
    /// tween by name and resets the Combo object before starting another, so two tweens do not
    /// fight over its scale.
    /// </summary>
    private Coroutine _currentComboTween;

    // 15x8
    private string[] _levels = {
        "000000000000000|" +
        "000000000000000|" +
        "000111111111000|" +
        "000111111111000|" +
        "000111111111000|" +
        "000111111111000|" +
        "000000000000000|" +
        "000000000000000",

        "000000000000000|" +
        "000000000000000|" +
        "100001001010111|" +
        "100010101010100|" +
        "100010101010110|" +
        "100010101010100|" +
        "111001000100111|" +
        "000000000000000",

        "000001010100000|" +
        "000010101010000|" +
        "000111010111000|" +
        "000110101011000|" +
        "001100010001100|" +
        "000110101011000|" +
        "000111010111000|" +
        "000000101000000",

        "000111111111000|" +
        "000010000010000|" +
        "000101010101000|" +
        "000000000000000|" +
        "000000000000000|" +
        "000101010101000|" +
        "000010000010000|" +
        "000111111111000",

        "001111000111100|" +
        "011001101100110|" +
        "010000101000010|" +
        "011001101100110|" +
        "001111101111100|" +
        "000001101100000|" +
        "000001111100000|" +
        "000001111100000",

        "000000000000000|" +
        "011111000111110|" +
        "111000101000111|" +
        "110000010000011|" +
        "110000010000011|" +
        "111000101000111|" +
        "011111000111110|" +
        "000000000000000",

        "000000000000000|" +
        "100001010010111|" +
        "100001010100100|" +
        "100001011000110|" +
        "100001011000100|" +
        "100001010100100|" +
        "111101010010111|" +
        "000000000000000",

        "010001000100010|" +
        "110011001100110|" +
        "000100010001000|" +
        "001100110011001|" +
        "010001000100010|" +
        "110011001100110|" +
        "000100010001000|" +
        "001100110011001",

        "000010000010000|" +
        "000001000100000|" +
        "000001101100000|" +
        "000111111111000|" +
        "001111111111100|" +
        "000001101100000|" +
        "000001000100000|" +
        "000010000010000",

        "000001111100000|" +
        "000011111110000|" +
        "000011111110000|" +
        "000001111100000|" +
        "000000111000000|" +
        "000000010000000|" +
        "000000111000000|" +
        "000001111100000",

        "000001010100000|" +
        "000010101010000|" +
        "000111010111000|" +
        "000110101011000|" +
        "001100010001100|" +
        "000110101011000|" +
        "000111010111000|" +
        "000000101000000",

        "110001111000011|" +
        "100010000100001|" +
        "000100000010000|" +
        "001011001101000|" +
        "001000000001000|" +
        "000100110010000|" +
        "100010000100001|" +
        "110001111000011",

        "001001001001001|" +
        "100100100100100|" +
        "010010010010010|" +
        "001001001001001|" +
        "100100100100100|" +
        "010010010010010|" +
        "001001001001001|" +
        "100100100100100",

        "100110010011001|" +
        "010000101000010|" +
        "001001000100100|" +
        "100110010011001|" +
        "100110010011001|" +
        "001001000100100|" +
        "010000101000010|" +
        "100110010011001",

        "000000000000000|" +
        "111100000001100|" +
        "101110000010010|" +
        "000111111100000|" +
        "000111111100000|" +
        "101110000010010|" +
        "111100000001100|" +
        "000000000000000",

        "000000000000000|" +
        "001001000100100|" +
        "001111000111100|" +
        "000110000011000|" +
        "011111101111110|" +
        "000110000011000|" +
        "001001000100100|" +
        "001001000100100",

        "000110000011000|" +
        "001001000100100|" +
        "001001000100100|" +
        "000110010011000|" +
        "011111111111110|" +
        "000110000011000|" +
        "001001000100100|" +
        "011001101100110",

        "101111111111111|" +
        "101000000000001|" +
        "101011111111101|" +
        "101010000000101|" +
        "101000000000101|" +
        "101111111111101|" +
        "100000000000001|" +
        "111111111111111",

        "001000100010001|" +
        "010101010101010|" +
        "100010001000100|" +
        "010101010101010|" +
        "001000100010001|" +
        "010101010101010|" +
        "100010001000100|" +
        "010101010101010",

        "000000011100000|" +
        "001100000110000|" +
        "001000000011000|" +
        "001111111111110|" +
        "001111111111110|" +
        "001100000011000|" +
        "001100000110000|" +
        "000000011100000",

        "000000000000000|" +
        "000001010100000|" +
        "001010101010100|" +
        "001111111111100|" +
        "001111111111100|" +
        "001010101010100|" +
        "000001010100000|" +
        "000000000000000",

        "100000010000011|" +
        "110000011000011|" +
        "111111011111110|" +
        "000011000011010|" +
        "111001000010110|" +
        "011001001111110|" +
        "001001101100001|" +
        "000001111000011",

        "001110000011100|" +
        "011011000110110|" +
        "110001000100011|" +
        "100001100010001|" +
        "110000110000001|" +
        "110000011000011|" +
        "011001001111110|" +
        "001110000111100",

        "100000101000001|" +
        "110001101100011|" +
        "011011000110110|" +
        "001110000011100|" +
        "001110000011100|" +
        "011011000110110|" +
        "110001101100011|" +
        "100000101000001",

        "011111000111110|" +
        "111111101111111|" +
        "100100101001001|" +
        "111111101111111|" +
        "111111101111111|" +
        "101101101101101|" +
        "110011000110011|" +
        "011110000011110",

        "000000000000000|" +
        "001111000111100|" +
        "001111000111100|" +
        "001111000111100|" +
        "001111111111100|" +
        "001111111111100|" +
        "001001010100100|" +
        "001001010100100",

        "000000111100000|" +
        "000001111110000|" +
        "100011111111000|" +
        "110111111101100|" +
        "101111111111110|" +
        "110111111111100|" +
        "100011111111000|" +
        "000000000000000",

        "000000000000000|" +
        "011111111111100|" +
        "011111111111100|" +
        "011111111111100|" +
        "011100000001100|" +
        "011101000001100|" +
        "011101111111100|" +
        "000000000000000",

        "000011111111000|" +
        "000011111111000|" +
        "000000011110000|" +
        "000000111100000|" +
        "000001111000000|" +
        "000011110000000|" +
        "000111111110000|" +
        "000111111110000",

        "110010100101001|" +
        "100101001010011|" +
        "001010010100101|" +
        "010100101001010|" +
        "001010010100101|" +
        "100101001010010|" +
        "110010100101001|" +
        "100101001010011",

        "110010010010011|" +
        "100010101010001|" +
        "011101010101110|" +
        "001010101010100|" +
        "010100010001010|" +
        "100010101010001|" +
        "010101000101010|" +
        "101001111100101",

        "011010010010110|" +
        "100101000101001|" +
        "100100101001001|" +
        "010011111110010|" +
        "001111111111100|" +
        "010010111010010|" +
        "110100010001011|" +
        "010010010010010",

        "001110010011100|" +
        "011111010111110|" +
        "111111111111111|" +
        "111111101111111|" +
        "011111000111110|" +
        "001110010011100|" +
        "000100111001000|" +
        "001011111110100",

        "111111110111111|" +
        "000000110100001|" +
        "111110110101101|" +
        "100010110100101|" +
        "101010110100101|" +
        "101110110111101|" +
        "100000110000001|" +
        "111111111111111",

        "110000110111110|" +
        "111001111111111|" +
        "011111101100011|" +
        "001111001100011|" +
        "001111001100011|" +
        "011111101100011|" +
        "111001111111111|" +
        "110000110111110",

        "011111001100110|" +
        "011111101101100|" +
        "011111101111000|" +
        "011111101110000|" +
        "011111001111000|" +
        "011000001111000|" +
        "011000001101101|" +
        "011000001100110",

        "111101111011110|" +
        "111101111011110|" +
        "001100011000110|" +
        "011100111001110|" +
        "011100111001110|" +
        "001100011000110|" +
        "111101111011110|" +
        "111101111011110",

        "111101100011011|" +
        "111101100011011|" +
        "011001100011011|" +
        "011001100011011|" +
        "011001100011011|" +
        "011001100011011|" +
        "111101111011111|" +
        "111101111011111",

        "000010000001000|" +
        "000111000011100|" +
        "101111100111110|" +
        "111111111111111|" +
        "000010000001000|" +
        "000111000011100|" +
        "101111100111110|" +
        "111111111111111",

        "111100010001111|" +
        "111100111001111|" +
        "100101101101001|" +
        "101010010010101|" +
        "010001101100010|" +
        "010000111000010|" +
        "111101010101111|" +
        "111110010011111",

        "000000000000000|" +
        "011111111111110|" +
        "010101101011010|" +
        "011111111111110|" +
        "011111111111110|" +
        "010101101011010|" +
        "011111111111110|" +
        "000000000000000",

        "101010101010101|" +
        "010101010101010|" +
        "101010101010101|" +
        "010101010101010|" +
        "101010101010101|" +
        "010101010101010|" +
        "101010101010101|" +
        "010101010101010",

        "110110110110110|" +
        "001001001001001|" +
        "110110110110110|" +
        "001001001001001|" +
        "110110110110110|" +
        "001001001001001|" +
        "110110110110110|" +
        "001001001001001",

        "110101111001011|" +
        "011110110111100|" +
        "010010110100100|" +
        "110011111100111|" +
        "111111001111110|" +
        "101101001011010|" +
        "101101111011011|" +
        "011110110111100",

        "100000101111111|" +
        "110001100111110|" +
        "111011100011100|" +
        "111111100001000|" +
        "000100001000001|" +
        "001110001100011|" +
        "011111001110111|" +
        "111111101111111",

        "011111000111110|" +
        "111111101111111|" +
        "111111101111111|" +
        "110000000000011|" +
        "110000000000011|" +
        "111111101111111|" +
        "111111101111111|" +
        "011111000111110",

        "111111111111111|" +
        "100001100001101|" +
        "101101101101101|" +
        "101101101101101|" +
        "101101101101101|" +
        "101101101101101|" +
        "101100001100001|" +
        "111111111111111",

        "001100000001100|" +
        "011110000011110|" +
        "111111000111111|" +
        "111111111111111|" +
        "111111111111111|" +
        "111111000111111|" +
        "011110000011110|" +
        "001100000001100",

        "000100000111100|" +
        "001110001111110|" +
        "011111001111110|" +
        "111111100111100|" +
        "011111000011000|" +
        "011111000011000|" +
        "011011000011000|" +
        "011011000011000",

        "111111111111111|" +
        "111101111000111|" +
        "111001110111011|" +
        "110101110111011|" +
        "111101110111011|" +
        "111101110111011|" +
        "110000011000111|" +
        "111111111111111",

        "000000000000000|" +
        "011111101111110|" +
        "011111101111110|" +
        "011111101111110|" +
        "011111101111110|" +
        "011111101111110|" +
        "011111101111110|" +
        "000000000000000",

        "010000010000010|" +
        "111000111000111|" +
        "111101111101111|" +
        "111111111111111|" +
        "111111111111111|" +
        "111101111101111|" +
        "111000111000111|" +
        "010000010000010",

        "111110000011111|" +
        "111111101111111|" +
        "111111111111111|" +
        "111111010111111|" +
        "111110000011111|" +
        "111110000011111|" +
        "111111000111111|" +
        "111111101111111",

        "011000000000110|" +
        "101111111111101|" +
        "011111111111110|" +
        "001111111111100|" +
        "001111111111100|" +
        "011111111111110|" +
        "101111111111101|" +
        "011000000000110",

        "001111111111100|" +
        "111111111111111|" +
        "111111111111111|" +
        "101010101010101|" +
        "101010101010101|" +
        "111111111111111|" +
        "111111111111111|" +
        "001110000011100",

        "110111111111011|" +
        "100111111111001|" +
        "100000111000001|" +
        "111111111111111|" +
        "111111111111111|" +
        "100000111000001|" +
        "100111111111001|" +
        "110111111111011",

        "111111010111111|" +
        "111011111110111|" +
        "111110010011111|" +
        "100000101000001|" +
        "100011101110001|" +
        "111110010011111|" +
        "111011111110111|" +
        "111110010011111"
    };

    protected override void Awake() {
        base.Awake();
        // default load
        if (Variables.LevelLoadDescriptor == null || Variables.LevelLoadDescriptor.GameMode != "Frenzy") {
            LevelLoadDescriptor ll = new LevelLoadDescriptor();
            ll.GameMode = "Frenzy";
            ll.NumRow = TestLevelNumRow;
            ll.NumCol = TestLevelNumCol;
            ll.Hint = 99;
            ll.Shuffle = 99;
            ll.Round = 1;
            ll.UniqueUnitCount = 34;
            ll.TemplateId = 0;
            ll.Matrix = "0000000000000000|" +
                        "0000000000000000|" +
                        "0000011110000000|" +
                        "0000000000000000|" +
                        "0000001111000000|" +
                        "0000000000000000|" +
                        "0000000000000000|" +
                        "0000000000000000";
            ll.Send();

        }
        // Fills in a template only when the descriptor's matrix is null or empty; a matrix already
        // given is kept.
        SetMatrixIfEmpty();
        Variables.CurrentTheme = "Frenzy";
    }

    private void SetMatrixIfEmpty() {
        if (string.IsNullOrEmpty(Variables.LevelLoadDescriptor.Matrix)) {
            // Random.Range with int arguments excludes the upper bound, so the pick is one of
            // templates 0 to 9; the index is stored as TemplateId so a later win can avoid
            // repeating it.
            int templateId = Random.Range(0, 10);
            Variables.LevelLoadDescriptor.TemplateId = templateId;
            Variables.LevelLoadDescriptor.Matrix = _levels[templateId];
        }
    }

    protected override void OnResume() {
        // SetMatrixIfEmpty reads the descriptor without a null check, so the check is made here;
        // it runs before base.OnResume so the matrix is in place first.
        if (Variables.LevelLoadDescriptor != null) {
            SetMatrixIfEmpty();
        }
        base.OnResume();
    }

    protected override void OnNewGameStart() {
        base.OnNewGameStart();
        SoundManager.PlaySFX("who");
    }

    protected override void HandleUnitConnected(Unit u1, Unit u2) {
        // determine combo level
        if (_level.ComboElapsed > Variables.ComboTime) {
            _level.ComboLevel = 1;
        } else if (_level.ComboLevel < 12) {
            _level.ComboLevel += 1;
        }
        _level.ComboElapsed = 0f;

        // Points are 3 plus twice the combo level: a first match scores 5, a fourth in a row 11,
        // and the cap of 12 gives 27.
        _scoreGained = 3 + _level.ComboLevel * 2;
        _level.Score += _scoreGained;

        // The units leave the table before the flight starts, and the path is copied to an array
        // now, so later changes to UnitTable.Path do not move the sprites already in flight.
        this.UnitTable.RemoveUnit(u1);
        this.UnitTable.RemoveUnit(u2);
        StartCoroutine(UnitMagnetTransition(this.UnitTable.Path.ToArray(), u1, u2));
        // Only combo levels above 3 show the banner, which lines up with the first entry of
        // ComboSprites.
        if (_level.ComboLevel > 3) {
            if (_currentComboTween != null) {
                // The tween was started by name, which is what lets StopCoroutine by name end it;
                // the reset returns Combo to its resting scale and hidden state before the new
                // run.
                StopCoroutine("ComboTween");
                Combo.transform.localScale = Vector3.one;
                Combo.SetActive(false);
            }
            _currentComboTween = StartCoroutine("ComboTween", _level.ComboLevel);
        }
        // ConnectedCallBack runs right after scoring and starting the animations, without waiting
        // for them to finish.
        ConnectedCallBack();
    }

    IEnumerator ComboTween(int comboLevel) {
        Combo.SetActive(true);
        UI2DSprite comboSprite = Combo.GetComponent<UI2DSprite>();
        int idx = comboLevel - 4;
        idx = Mathf.Min(idx, ComboSprites.Count - 1);
        comboSprite.sprite2D = ComboSprites[idx];
        // The sprite is drawn at twice its source rect size, e.g. a 100 by 40 sprite becomes 200
        // by 80.
        Vector2 size = 2f * comboSprite.sprite2D.rect.size;
        comboSprite.SetDimensions((int) size.x, (int) size.y);
        comboSprite.SetDirty();
        
        // show animation
        Combo.transform.localScale = 5f * Vector3.one;
        float elapsed = 0f;
        float duration = 0.25f;
        while (elapsed < duration) {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;
            // Over 0.25 seconds the banner shrinks from 5 times to normal size while its alpha
            // rises from 0 to 1; it then holds for half a second and shrinks to zero over another
            // 0.25 seconds.
            float easing = 5f - 4f * t;
            Combo.transform.localScale = Vector3.one * easing;
            comboSprite.color = new Color(1, 1, 1, t);
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        
        // fade out
        elapsed = 0f;
        while (elapsed < duration) {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;
            float easing = 1f - t;
            Combo.transform.localScale = Vector3.one * easing;
            yield return null;
        }
        // Restores unit scale and hides the banner, so the next run and the reset in
        // HandleUnitConnected start from the same state.
        Combo.transform.localScale = Vector3.one;
        Combo.SetActive(false);
    }

    protected override void TriggerWin() {
        // Hint and shuffle counts below 2 get one more each, so 0 becomes 1 and 1 becomes 2, while
        // 2 or more stay as they are.
        if (_level.ShuffleRemain < 2) ++_level.ShuffleRemain;
        if (_level.HintRemain < 2) ++_level.HintRemain;
        // Play stops and the level is marked won before the next level is built.
        _playing = false;
        _level.Won = true;

        if (Pi.G.Setting.EnableAnalytics && EnableLevelAnalytics) {
            // The logged value is the time used, TimeLimit minus TimeRemain, cast to a whole
            // number.
            GoogleAnalyticsV3.instance.LogEvent("FrenzyLevel", "Completed", "tplid " + _level.TemplateId, (long) (_level.TimeLimit - _level.TimeRemain));
        }

        // bootup new level
        LevelLoadDescriptor ll = new LevelLoadDescriptor();
        int idx;
        // Integer division splits the templates into three bands, and any remainder goes to the
        // last band, e.g. 10 templates give bands of 3, 3 and 4.
        int bandSize = _levels.Length/3; // easy / medium / hard 각각
        // Rounds cycle every 15: rounds 1 to 5 draw from the first band, 6 to 10 from the second,
        // 11 to 15 from the third, and round 16 starts over in the first.
        int levelRound = (_level.LevelRound - 1) % 15;

        // Redraws until the index differs from the template just played, so the same board does
        // not come up twice in a row.
        do {
            if (levelRound < 5) {
                idx = Random.Range(0, bandSize);
            } else if (levelRound < 10) {
                idx = Random.Range(bandSize, 2 * bandSize);
            } else {
                idx = Random.Range(2 * bandSize, _levels.Length);
            }
        } while (idx == _level.TemplateId);
        
        // LoadNextLevel fills the descriptor from the finished level first; the matrix and
        // template id set afterwards replace whatever it put there.
        ll.LoadNextLevel(_level);
        ll.Matrix = _levels[idx];
        ll.TemplateId = idx;
        ll.Send();
        // The new game and the background swap are both called by name one second later, so
        // renaming either method breaks this silently.
        Invoke("StartNewGame", 1.0f);
        SoundManager.PlaySFX("win", false, 1f);
        Invoke("SwapBG", 1.0f);
    }

    IEnumerator GainScoreTween(Vector3 position) {
        GameObject go = Instantiate(GainScore) as GameObject;
        // The text is set in the first step, which StartCoroutine runs at once, so it shows the
        // value _scoreGained holds at the moment of the call.
        go.GetComponent<UILabel>().text = "+" + _scoreGained;
        go.SetActive(true);
        float elapsed = 0f;
        float duration = 0.85f;
        // The target is fixed when the label is created, near the top right of the UI camera's
        // view.
        Vector3 target = UICamera.ViewportToWorldPoint(new Vector3(0.9f, 0.92f, UICamera.nearClipPlane));
        while (elapsed < duration) {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;
            go.transform.position = Vector3.Lerp(position, target, t);
            yield return null;
        }
        // The shown score changes only when a label arrives, padded to six digits, e.g. 42 becomes
        // "000042".
        Pi.G.SetVar("CurrentScore", _level.Score.ToString("D6"));
        Destroy(go);
    }

    IEnumerator UnitMagnetTransition(Vector3[] path, Unit u1, Unit u2) {
        // Keeps this match's points, because another match during the flight overwrites
        // _scoreGained; the copy is put back right before GainScoreTween starts.
        int scoreGained = _scoreGained;
        u1.BeginDisappear(0.25f);
        u2.BeginDisappear(0.25f);
        // The real units are hidden at once, and separate sprite objects with the same parent,
        // position, scale and image are moved instead, drawn at sorting order 10 so they sit above
        // the board.
        u1.GetComponent<Renderer>().enabled = false;
        u2.GetComponent<Renderer>().enabled = false;
        GameObject sprite1 = new GameObject();
        GameObject sprite2 = new GameObject();
        sprite1.transform.parent = u1.transform.parent;
        sprite2.transform.parent = u2.transform.parent;
        SpriteRenderer r1 = sprite1.AddComponent<SpriteRenderer>();
        SpriteRenderer r2 = sprite2.AddComponent<SpriteRenderer>();
        sprite1.transform.localPosition = u1.transform.localPosition;
        sprite1.transform.localScale = u1.transform.localScale;
        sprite2.transform.localPosition = u2.transform.localPosition;
        sprite2.transform.localScale = u2.transform.localScale;
        r1.sprite = u1.GetComponent<SpriteRenderer>().sprite;
        r2.sprite = u2.GetComponent<SpriteRenderer>().sprite;
        r1.sortingOrder = 10;
        r2.sortingOrder = 10;
        
        float elapsed = 0f;
        float duration = Variables.MagnetTransitionTime;
        float pathLength = 0f;
        // The total path length, the sum of the segment lengths, is measured once so that each
        // frame can turn a fraction of the path into a distance.
        for (int i = 1; i < path.Length; ++i) {
            pathLength += Vector3.Distance(path[i - 1], path[i]);
        }

        while (elapsed < duration) {
            elapsed += Time.deltaTime;
            // Spin speed grows from 800 to 2000 degrees per second over the duration but is capped
            // at 1400, which is reached halfway through.
            float rotationSpeed = Mathf.Lerp(800f, 2000f, elapsed / duration);
            if (rotationSpeed > 1400f) rotationSpeed = 1400f;
            rotationSpeed *= Time.deltaTime;
            sprite1.transform.eulerAngles += Vector3.forward * rotationSpeed;
            sprite2.transform.eulerAngles += Vector3.forward * rotationSpeed;
            // mix two path
            float t = EasingFunction.QuadEaseIn(elapsed, 0f, 0.5f, duration - 0.15f);
            if (t > 0.5f) t = 0.5f;
            float s = 0f;
            float tmp = 0f;
            // Walks the segments from the path's start until the covered length passes the target
            // distance, then interpolates inside that segment: with segments 2 and 4 long and a
            // target of 3, the second segment is hit and u = (3 - 2) / 4 = 0.25. Path points are
            // applied as local positions in the units' parent space.
            for (int i = 1; i < path.Length; ++i) {
                tmp = s;
                float d = Vector3.Distance(path[i - 1], path[i]);
                s += d;
                if (s > t * pathLength) {
                    float u = (t * pathLength - tmp) / d;
                    sprite2.transform.localPosition = Vector3.Lerp(path[i - 1], path[i], u);
                    break;
                }
            }
            // The same walk from the path's end moves sprite1, so the two sprites meet at the
            // middle of the path; a path with fewer than two points moves neither.
            s = 0f;
            tmp = 0f;
            for (int i = path.Length - 2; i >= 0; --i) {
                tmp = s;
                float d = Vector3.Distance(path[i + 1], path[i]);
                s += d;
                if (s > t * pathLength) {
                    float u = (t * pathLength - tmp) / d;
                    sprite1.transform.localPosition = Vector3.Lerp(path[i + 1], path[i], u);
                    break;
                }
            }
            yield return null;
        }
        // The bomb and the score label start where sprite1 ended, the meeting point.
        BombAnim.transform.position = sprite1.transform.position;
        _scoreGained = scoreGained;
        StartCoroutine(GainScoreTween(BombAnim.transform.position));
        // Vibration checks the combo level at the end of the flight, which a later match may
        // already have changed.
        if (_level.ComboLevel > 3) {
           Vibration.Vibrate(200); // for milliseconds
        }
        Destroy(sprite1);
        Destroy(sprite2);
        SoundManager.PlaySFX("bom");
        BombAnim.GetComponent<Renderer>().enabled = true;
        // Starts the "bom" animation at one of six evenly spaced points, 0, 1/6 and so on up to
        // 5/6 of its length, chosen at random.
        BombAnim.Play("bom", 0, (1f / 6f) * Random.Range(0, 6));
        yield return new WaitForSeconds(0.48f);
        // Because the same BombAnim serves every match, a newer match can move and show it again
        // before this one hides it.
        BombAnim.GetComponent<Renderer>().enabled = false;
        yield return null;
    }
}

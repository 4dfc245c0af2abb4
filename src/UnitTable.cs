/*
 * Holds the board as a row-by-column grid of Unit objects and runs the matching rules on it. It
 * builds tiles from a Level, handles two-tap selection, checks whether two equal tiles can be
 * joined by at most three straight segments, and finds hints. A connection runs in stages:
 * HandleUnitTouch locks input and raises ConnectUnit with the route in Path, RemoveUnit or
 * RemoveAndShrinkUnit take tiles out of grid and level, and CompleteConnect, meant to run after
 * the connect effects, applies gravity, looks for a remaining move and unlocks input. Coordinates
 * −1 and NumRow or NumCol stand for a free border just outside the grid that routes may use.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void ConnectUnitHandler(Unit fromUnit, Unit toUnit);

public class UnitTable
{
    /// <summary>
    /// Raised with the selected tile first and the tapped tile second, after both are unfocused and
    /// Path is filled.
    /// </summary>
    public event ConnectUnitHandler ConnectUnit;

    /// <summary>
    /// Turning points of the last route checked by CanConnect, as local positions from the first
    /// tile to the second; every CanConnect call, including those made by GetHint, rewrites it.
    /// </summary>
    public List<Vector3> Path = new List<Vector3> ();
    public bool IgnoreTouch = false;
    public int NumRow = 0;
    public int NumCol = 0;
    public Vector2 UnitSize;

    /// <summary>
    /// Indexed [TableY, TableX]; a null entry is an empty cell.
    /// </summary>
    private Unit[,] Units;
    private GameObject[] Samples;
    private Level _level;
    private LinkedTileSet _linkedTileSet;
    private Unit currentActiveUnit;

    public List<Unit> GetAllUnitAvailable()
    {
        var result = new List<Unit> ();
        foreach (var u in this.Units)
        {
            if (u != null)
                result.Add (u);
        }

        return result;
    }

    public void Clear()
    {
        this.Units = null;
        this.currentActiveUnit = null;

        // Only the hidden templates are destroyed here; tile objects made from them sit under the
        // container passed to Create.
        if (this.Samples != null)
        {
            for (var i = 0; i < this.Samples.Length; i++)
                Object.Destroy (this.Samples[i]);
        }

        this.Samples = null;
    }

    private void ApplyPixelPerfectIfSuitable()
    {
    }

    public void Create(Level level, SpriteCollection spriteCollection, GameObject container)
    {
        this.Clear ();
        this.ApplyPixelPerfectIfSuitable ();

        this.NumRow = level.NumRow;
        this.NumCol = level.NumCol;
        this._level = level;
        this._linkedTileSet = new LinkedTileSet (this.NumRow, this.NumCol, this._level.LevelRound);


        // create unit sample and adjust size
        var prefab = Resources.Load<GameObject>(Variables.CurrentTheme + "/UnitSample");
        var go = (GameObject)GameObject.Instantiate (prefab);
        var unit = go.GetComponent<Unit> ();
        float unitWidth = unit.CellWidth;
        var cam = Camera.main;

        float w, h, uw;
        // Classic boards fit their own column count with half a cell of margin across and below,
        // then split the rest of the height into NumRow cells, so cells may be taller or shorter
        // than wide. Example: orthographic size 5 at a 16:9 aspect with 14 columns and 9 rows
        // gives w ≈ 17.78 / 14.5 ≈ 1.226 and uw ≈ (9.2 − 0.613) / 9 ≈ 0.954.
        if (level.GameMode == "Classic")
        {
            w = 2 * cam.aspect * cam.orthographicSize * Variables.PlayCanvas.width / (this.NumCol + 0.5f);
            h = 2 * cam.orthographicSize * Variables.PlayCanvas.height - 0.5f * w;
            uw = h / this.NumRow;
        }
        else
        {
            // Other modes always size for a 16 by 8 board whatever NumCol and NumRow are. They cap
            // the height at 1.2 times the width and shrink the width to the height when a cell
            // would be wider than tall. Example: the same camera gives w ≈ 1.111 and uw ≈ 1.039,
            // so the cell becomes square at 1.039.
            w = 2 * cam.aspect * cam.orthographicSize * Variables.PlayCanvas.width / 16;
            h = 2 * cam.orthographicSize * Variables.PlayCanvas.height - 0.8f * w;
            uw = h / 8;

            if (uw / w > 1.2f)
                uw = 1.2f * w;
            
            if (uw < w)
                w = uw;
        }

        this.UnitSize = new Vector2(w, uw);
        // The sample sprite is CellWidth world units wide, so this scale makes it w wide; the
        // background is then stretched by uw / w to the cell height.
        float scaleFactor = w / unitWidth;

        go.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
        unit.SetBackgroundRatio(uw / w);

        // update background
        if (_level.LevelRound > 1 && spriteCollection.UnitBgList.Count > 1)
        {
            var idx =   Random.Range(0, spriteCollection.UnitBgList.Count);
            unit.Backgound.GetComponent<SpriteRenderer>().sprite = spriteCollection.UnitBgList[idx];
        }
        // Templates are copied from the resized sample, so every tile inherits its scale,
        // background ratio and background sprite; after that the sample is no longer needed.
        this.BuildSamples (spriteCollection, go);
        Object.Destroy(go);

        // create units
        this.Units = new Unit[this.NumRow, this.NumCol];
        foreach ( UnitReference unitRef in level.UnitReferences)
        {
            // UnitID indexes the template array, so it must stay below Variables.CurrentThemeSize.
            var newGo = Object.Instantiate(this.Samples[unitRef.UnitID]) as GameObject;
            newGo.transform.parent = container.transform;
            newGo.SetActive (true);
            var newUnit = newGo.GetComponent<Unit> ();
            // The tile shares the level's own UnitReference, so later gravity moves and shuffles
            // change the level data directly.
            newUnit.UnitReference = unitRef;
            newUnit.UnitTable = this;
            this.Units [unitRef.TableY, unitRef.TableX] = newUnit;
        }

        foreach (Unit u in this.Units)
        {
            if (u != null)
            {
                u.transform.localPosition = this.TableCoordToLocalPos (u.TableX, u.TableY);
            }
        }
    }
    
    public void ShowHint()
    {
        Pi.G.RaiseEvent ("PreHinting");
        var units = this.GetHint ();
        units.Key.BeginHinting ();
        units.Value.BeginHinting ();
    }

    public void HandleUnitTouch(Unit unit)
    {
        if (this.IgnoreTouch)
            return;

        // A tap with nothing selected selects that tile; tapping the selected tile again does
        // nothing.
        if (this.currentActiveUnit == null)
        {
            // Nhấn unit đầu
            this.SetActive (unit, true);
            this.currentActiveUnit = unit;
        }
        else if (this.currentActiveUnit != unit)
        {
            // Nhấn unit thứ 2
            if (this.CanConnect (this.currentActiveUnit, unit))
            {
                // Input stays locked and currentActiveUnit stays set until CompleteConnect; the
                // OnUnitConnected event also cancels hint flashing on tiles.
                this.IgnoreTouch = true;
                this.SetActive (unit, false);
                this.SetActive (this.currentActiveUnit, false);

                if (ConnectUnit != null)
                {
                    this.ConnectUnit (this.currentActiveUnit, unit);
                    SoundManager.PlaySFX("onet_good");
                }

                Pi.G.RaiseEvent ("OnUnitConnected");
                // sẽ xử lý tiếp ở phương thức CompleteConnect sau khi các hiệu ứng kết nối kết thúc.
            }
            else
            {
                // A tap on a tile that can't be joined, including one with a different ID, moves
                // the selection to that tile.
                this.SetActive (this.currentActiveUnit, false);
                this.SetActive (unit, true);
                this.currentActiveUnit = unit;
            }
        }
    }

    public bool CompleteConnect(bool applyGravity)
    {
        // RemainUnitCount must already count the removed pair, so the removal calls come before
        // this one.
        if (this._level.RemainUnitCount > 0)
        {
            if (applyGravity)
            {
                this.ApplyGravity ();
            }

            // GetHint checks whether any move is left on the settled board, and it overwrites Path
            // while doing so.
            var pair = this.GetHint ();
            var needShuffle = false;
            if (pair.Key == null)
            {
                if (this._level.ShuffleRemain == 0)
                {
                    // With no move and no shuffles left, LevelStuck is raised and input stays
                    // locked.
                    Pi.G.RaiseEvent ("LevelStuck");
                    return needShuffle;
                }
                else
                {
                    // A true return asks the caller to shuffle; input is unlocked either way on
                    // this path.
                    needShuffle = true;
                }
            }
   
            this.currentActiveUnit = null;
            this.IgnoreTouch = false;
            return needShuffle;
        }
        // An empty board raises LevelClear and leaves input locked.
        Pi.G.RaiseEvent ("LevelClear");
        return false;
    }

    private Vector3 TableCoordToLocalPos(int tableX, int tableY)
    {
        // Cells are centred on the board origin, with TableY growing downward. Example: with 14
        // columns and cell width w, tableX 0 gives −6.5w, 13 gives 6.5w and the border −1 gives
        // −7.5w.
        return new Vector3(
            (2 * tableX + 1 - this.NumCol) * this.UnitSize.x * 0.5f, 
            (-2 * tableY - 1 + this.NumRow) * this.UnitSize.y * 0.5f, 
            0);
    }

    /// <summary>
    /// Tries a straight route, then a route with one turn, then a route with two turns, and on
    /// success records each turning point in Path; tiles with different IDs never connect.
    /// </summary>
    private bool CanConnect(Unit u1, Unit u2)
    {
        if (u1.UnitID != u2.UnitID)
            return false;

        this.Path.Clear ();
        this.Path.Add (u1.transform.localPosition);

        if (this.CanConnectOneLine (u1.TableX, u1.TableY, u2))
        {
            this.Path.Add (u2.transform.localPosition);
            return true;
        }

        Vector3 changePoint = Vector3.zero;
        if (this.CanConnectTwoLine (u1.TableX, u1.TableY, u2, ref changePoint))
        {
            this.Path.Add (changePoint);
            this.Path.Add (u2.transform.localPosition);
            return true;
        }

        // For two turns, the search walks outward from u1 one cell at a time in four directions
        // along its row and column. A direction stops at its first occupied cell or one step past
        // the border line, and from each empty cell it tries a one-turn route to u2. All
        // directions advance together, so routes with shorter first legs are found first.
        int step = 0;
        bool findTopNode = true;
        bool findBottomNode = true;
        bool findLeftNode = true;
        bool findRightNode = true;
        do
        {
            step++;

            if (findTopNode)
            {
                int tempTableY = u1.TableY + step;
                // tempTableY equal to NumRow is the border line past the last row; it is not used
                // as an array index here, only as a route point.
                if (tempTableY > this.NumRow || ((tempTableY < this.NumRow) && (this.Units[tempTableY, u1.TableX] != null)))
                {
                    findTopNode = false;
                }
                else if (this.CanConnectTwoLine (u1.TableX, tempTableY, u2, ref changePoint))
                {
                    this.Path.Add (this.TableCoordToLocalPos (u1.TableX, tempTableY));
                    this.Path.Add (changePoint);
                    this.Path.Add (u2.transform.localPosition);
                    return true;
                }
            }

            if (findBottomNode)
            {
                int tempTableY = u1.TableY - step;
                // Likewise −1 is the border line before row 0.
                if (tempTableY < -1 || ((tempTableY > -1) && (this.Units[tempTableY, u1.TableX] != null)))
                {
                    findBottomNode = false;
                }
                else if (this.CanConnectTwoLine (u1.TableX, tempTableY, u2, ref changePoint))
                {
                    this.Path.Add (this.TableCoordToLocalPos (u1.TableX, tempTableY));
                    this.Path.Add (changePoint);
                    this.Path.Add (u2.transform.localPosition);
                    return true;
                }
            }

            if (findLeftNode)
            {
                int tempTableX = u1.TableX - step;
                if (tempTableX < -1 || ((tempTableX > -1) && (this.Units[u1.TableY, tempTableX] != null)))
                {
                    findLeftNode = false;
                }
                else if (this.CanConnectTwoLine (tempTableX, u1.TableY, u2, ref changePoint))
                {
                    this.Path.Add (this.TableCoordToLocalPos (tempTableX, u1.TableY));
                    this.Path.Add (changePoint);
                    this.Path.Add (u2.transform.localPosition);
                    return true;
                }
            }

            if (findRightNode)
            {
                int tempTableX = u1.TableX + step;
                if (tempTableX > this.NumCol || ((tempTableX < this.NumCol) && (this.Units[u1.TableY, tempTableX] != null)))
                {
                    findRightNode = false;
                }
                else if (this.CanConnectTwoLine (tempTableX, u1.TableY, u2, ref changePoint))
                {
                    this.Path.Add (this.TableCoordToLocalPos (tempTableX, u1.TableY));
                    this.Path.Add (changePoint);
                    this.Path.Add (u2.transform.localPosition);
                    return true;
                }
            }

        } while (findTopNode || findBottomNode || findLeftNode || findRightNode);

        return false;
    }

    private bool CanConnectTwoLine(int tableX, int tableY, Unit toUnit, ref Vector3 changePoint)
    {
        // A start on a border column only needs toUnit's row clear from that border to the tile,
        // since border cells are always empty.
        if (tableX == -1 || tableX == this.NumCol)
        {
            if (this.CanConnectOneLine (tableX, toUnit.TableY, toUnit))
            {
                changePoint = this.TableCoordToLocalPos (tableX, toUnit.TableY);
                return true;
            }

        }
        else if (tableY == -1 || tableY == this.NumRow)
        {
            // Same for a start on a border row, using toUnit's column.
            if (this.CanConnectOneLine (toUnit.TableX, tableY, toUnit))
            {
                changePoint = this.TableCoordToLocalPos (toUnit.TableX, tableY);
                return true;
            }

        }
        else
        {
            // Inside the grid, the turn is either at the start's column on toUnit's row or at
            // toUnit's column on the start's row; the corner cell must be empty and both legs
            // clear.
            if (this.Units[toUnit.TableY, tableX] == null 
                && this.CanConnectOneLine (tableX, toUnit.TableY, toUnit) 
                && this.CanConnectOneLine (tableX, toUnit.TableY, tableX, tableY))
            {
                changePoint = this.TableCoordToLocalPos (tableX, toUnit.TableY);
                return true;
            }

            if (this.Units[tableY, toUnit.TableX] == null 
                && this.CanConnectOneLine (toUnit.TableX, tableY, toUnit) 
                && this.CanConnectOneLine (toUnit.TableX, tableY, tableX, tableY))
            {
                changePoint = this.TableCoordToLocalPos (toUnit.TableX, tableY);
                return true;
            }

        }

        return false;
    }

    private bool CanConnectOneLine(int tableX, int tableY, Unit toUnit)
    {
        return this.CanConnectOneLine(tableX, tableY, toUnit.TableX, toUnit.TableY);
    }

    /// <summary>
    /// Only cells strictly between the two ends are checked, so the end tiles themselves don't
    /// block; ends that share no row or column never connect.
    /// </summary>
    private bool CanConnectOneLine(int tableX, int tableY, int toTableX, int toTableY)
    {
        if (tableX == toTableX)
        {
            var min = Mathf.Min (tableY, toTableY);
            var max = Mathf.Max (tableY, toTableY);
            for (int i = min + 1; i < max; i++)
            {
                if (this.Units[i, tableX] != null)
                {
                    return false;
                }
            }
            return true;
        }

        if (tableY == toTableY)
        {
            var min = Mathf.Min (tableX, toTableX);
            var max = Mathf.Max (tableX, toTableX);
            for (int i = min + 1; i < max; i++)
            {
                if (this.Units[tableY, i] != null)
                {
                    return false;
                }
            }
            return true;
        }

        return false;
    }

    public void RemoveAndShrinkUnit(Unit unit, float transitionTime)
    {
        // Both removal methods update the level data, its remaining count and the grid; this one
        // also plays the delayed shrink-and-fade, after which the tile destroys itself.
        this._level.UnitReferences.Remove (unit.UnitReference);
        this._level.RemainUnitCount--;
        this.Units [unit.TableY, unit.TableX] = null;
        unit.BeginDisappear (transitionTime);
    }

    public void RemoveUnit(Unit unit)
    {
        this._level.UnitReferences.Remove (unit.UnitReference);
        this._level.RemainUnitCount--;
        this.Units [unit.TableY, unit.TableX] = null;
    }

    private void SetActive(Unit unit, bool active)
    {
        if (active)
            unit.Focus ();
        else
            unit.UnFocus ();
    }

    private void BuildSamples(SpriteCollection spriteCollection, GameObject unitSample)
    {
        // One hidden template is built per theme tile, so SpriteList needs at least
        // CurrentThemeSize entries.
        var unitCount = Variables.CurrentThemeSize;
        this.Samples = new GameObject[unitCount];
        for (int i = 0; i < unitCount; i++)
        {
            this.Samples[i] = Object.Instantiate (unitSample) as GameObject;
            this.Samples[i].SetActive (false);
            this.Samples[i].GetComponent<SpriteRenderer>().sprite = spriteCollection.SpriteList[i];
        }

        // Listeners receive the template array after every sprite is set.
        Pi.G.RaiseEvent ("SamplesCreated", this, this.Samples);
    }

    public KeyValuePair<Unit, Unit> GetHint()
    {
        var units = this.GetAllUnitAvailable ();
        // The first tile is taken in random order so repeated hints vary; the first connectable
        // pair found is returned, or (null, null) when none exists.
        units.Shuffle ();
        // scan in all unit
        foreach (Unit u1 in units)
        {
            // find all available u2
            foreach (Unit u2 in this.Units)
            {
                if (u2 == null || u1 == u2 || u1.UnitID != u2.UnitID)
                    continue;

                if (this.CanConnect (u1, u2))
                    return new KeyValuePair<Unit, Unit> (u1, u2);
            }
        }

        return new KeyValuePair<Unit, Unit> (null, null);
    }

    /// <summary>
    /// Every tile slides cell by cell to the next cell given by _linkedTileSet while that cell is
    /// empty. Whole passes repeat until no tile moves, because a tile moved late in a pass can free
    /// a cell for one checked earlier. Grid and coordinates change at once, and the moves are
    /// animated afterwards.
    /// </summary>
    private void ApplyGravity()
    {
        var units = this.GetAllUnitAvailable();

        int newX = 0;
        int newY = 0;
        var anyMoved = true;
        var unitMoved = false;

        // key: unit, value: destination position
        var destinations = new Dictionary<Unit, Vector3> ();

        while (anyMoved)
        {
            anyMoved = false;
            foreach (Unit u in units)
            {
                do {
                    this._linkedTileSet.GetNext(u.TableX, u.TableY, ref newX, ref newY);
                    if (this.Units[newY, newX] == null)
                    {
                        anyMoved = true;
                        unitMoved = true;
                        this.Units[u.TableY, u.TableX] = null;
                        u.TableX = newX;
                        u.TableY = newY;
                        this.Units[newY, newX] = u;
                        // Overwriting keeps only the last cell, so a tile that moves several times
                        // animates once, straight to its end cell.
                        destinations[u] = this.TableCoordToLocalPos (u.TableX, u.TableY);
                    }
                    else
                    {
                        unitMoved = false;
                    }

                } while(unitMoved);
            }
        }

        if (destinations.Count > 0)
        {
            foreach (var item in destinations)
            {
                item.Key.StartTransit (item.Value);
            }
        }
    }

    /// <summary>
    /// Swaps ID and sprite between 49 random pairs of tiles per round, repeating rounds until
    /// GetHint finds a move. The tiles never change cell, and each ID keeps its count. desPos holds
    /// each tile's own position and startPos the position its new face came from, so faces can be
    /// animated from startPos to desPos.
    /// </summary>
    public void Shuffle(out List<Unit> list, out Vector3[] startPos, out Vector3[] desPos)
    {
        SoundManager.PlaySFX("onet_random");

        list = this.GetAllUnitAvailable ();
        var count = list.Count;

        startPos = new Vector3[count];
        desPos = new Vector3[count];

        for (int i = 0; i < count; i++)
        {
            startPos [i] = desPos [i] = list [i].transform.localPosition;
        }

        KeyValuePair<Unit, Unit> tempPair;
        do
        {
            for (int i = 1; i < 50; i++)
            {
                var idx1 = Random.Range(0, count);
                var idx2 = Random.Range(0, count);
                if (idx1 == idx2)
                    continue;

                // Swapping startPos along with the faces keeps startPos[i] at the original
                // position of the face that list[i] now shows.
                var temp1 = startPos[idx1];
                startPos[idx1] = startPos[idx2];
                startPos[idx2] = temp1;

                // update unit
                var unit1 = list[idx1];
                var unit2 = list[idx2];
                var temp2 = unit1.UnitID;
                var tempSprite = unit1.GetComponent<SpriteRenderer>().sprite;
                unit1.UnitID = unit2.UnitID;
                unit1.GetComponent<SpriteRenderer>().sprite = unit2.GetComponent<SpriteRenderer>().sprite;
                unit2.UnitID = temp2;
                unit2.GetComponent<SpriteRenderer>().sprite = tempSprite;
            }

            tempPair = this.GetHint ();
        } while (tempPair.Key == null);
    }
}

using UnityEngine;

public class LinkedTileSet {
    private int _numRow;
    private int _numCol;
    private Gravity[,] _table;

    public LinkedTileSet(int numRow, int numCol, int levelRound) {
        _numRow = numRow;
        _numCol = numCol;
        _table = new Gravity[numRow, numCol];
        SetLevelRound(levelRound);
    }

    // Associates with levelRound 21
    private void SetLevelRound(int round) {
        int actualRound = round % 21;
        if (actualRound == 0)
            actualRound = 21;
        switch (actualRound) {
            case 2:
                TakeAll(Gravity.Down);
                break;
            case 3:
                TakeAll(Gravity.Up);
                break;
            case 4:
                TakeAll(Gravity.Left);
                break;
            case 5:
                TakeAll(Gravity.Right);
                break;
            case 6: // Left vertical right
                TakeLeft(Gravity.Left);
                TakeRight(Gravity.Right);
                break;
            case 7: // Top horizontal bottom
                TakeTop(Gravity.Up);
                TakeBottom(Gravity.Down);
                break;
            case 8: // Left horizontal right
                TakeLeft(Gravity.Right);
                TakeRight(Gravity.Left);
                break;
            case 9: // Top vertical bottom
                TakeTop(Gravity.Down);
                TakeBottom(Gravity.Up);
                break;
            case 10: // Top vertical, bottom more vertical
                TakeTop(Gravity.Left);
                TakeBottom(Gravity.Right);
                break;
            case 11: // Top vertical, bottom vertical
                TakeTop(Gravity.Right);
                TakeBottom(Gravity.Left);
                break;
            case 12: // Left horizontal, right more vertical
                TakeLeft(Gravity.Up);
                TakeRight(Gravity.Down);
                break;
            case 13: // Left horizontal, right vertical
                TakeLeft(Gravity.Down);
                TakeRight(Gravity.Up);
                break;
            case 14: // Left horizontal, right horizontal
                TakeLeft(Gravity.Up);
                TakeRight(Gravity.Left);
                break;
            case 15: // Odd vertical, even vertical
                TakeTop(Gravity.Down);
                TakeBottom(Gravity.Right);
                break;
            case 16: // Even vertical, odd horizontal
                TakeEvenRow(Gravity.Right);
                TakeOddRow(Gravity.Zero);
                break;
            case 17: // Even horizontal, odd vertical
                TakeEvenRow(Gravity.Zero);
                TakeOddRow(Gravity.Left);
                break;
            case 18: // Even horizontal, odd horizontal in the same direction
                TakeEvenRow(Gravity.Right);
                TakeOddRow(Gravity.Left);
                break;
            case 19: // Even vertical, odd horizontal in the same direction
                TakeEvenCol(Gravity.Up);
                TakeOddCol(Gravity.Zero);
                break;
            case 20: // Even vertical, odd horizontal in the same direction
                TakeEvenCol(Gravity.Zero);
                TakeOddCol(Gravity.Down);
                break;
            case 21: // Diagonal pairings
                TakeEvenCol(Gravity.Up);
                TakeOddCol(Gravity.Down);
                break;
            default:
                TakeAll(Gravity.Zero);
                break;
        }        
    }

    enum Gravity {
        Zero, Up, Down, Left, Right
    }
    
    struct Zone {
        public int Top;
        public int Left;
        public int Width;
        public int Height;
        public readonly int MaxX;
        public readonly int MaxY;
        
        public Zone(int top, int left, int width, int height) {
            Top = top;
            Left = left;
            Width = width;
            Height = height;
            MaxX = Left + Width - 1;
            MaxY = Top + Height - 1;
        }
    }

    private void TakeAll(Gravity gravity) {
        SetZoneGravityExceptImmune(new Zone(0, 0, _numCol, _numRow), gravity);
    }

    private void TakeLeft(Gravity gravity) {
        SetZoneGravityExceptImmune(new Zone(0, 0, _numCol / 2, _numRow), gravity);
    }

    private void TakeRight(Gravity gravity) {
        SetZoneGravityExceptImmune(new Zone(0, _numCol / 2, _numCol - _numCol / 2, _numRow), gravity);
    }

    private void TakeTop(Gravity gravity) {
        SetZoneGravityExceptImmune(new Zone(0, 0, _numCol, _numRow / 2), gravity);
    }

    private void TakeBottom(Gravity gravity) {
        SetZoneGravityExceptImmune(new Zone(_numRow / 2, 0, _numCol, _numRow - _numRow / 2), gravity);
    }

    private void TakeOddRow(Gravity gravity) {
        for (int i = 0; i < _numRow; i += 2)
            SetZoneGravityExceptImmune(new Zone(i, 0, _numCol, 1), gravity);
    }

    private void TakeEvenRow(Gravity gravity) {
        for (int i = 1; i < _numRow; i += 2)
            SetZoneGravityExceptImmune(new Zone(i, 0, _numCol, 1), gravity);
    }

    private void TakeOddCol(Gravity gravity) {
        for (int i = 0; i < _numCol; i += 2)
            SetZoneGravityExceptImmune(new Zone(0, i, 1, _numRow), gravity);
    }

    private void TakeEvenCol(Gravity gravity) {
        for (int i = 1; i < _numCol; i += 2)
            SetZoneGravityExceptImmune(new Zone(0, i, 1, _numRow), gravity);
    }

    private Zone GetImmuneZone(Zone inputZone, Gravity gravity) {
        switch (gravity) {
            case Gravity.Zero:
                break;
            case Gravity.Up:
                return new Zone(inputZone.Top, inputZone.Left, inputZone.Width, 1);
            case Gravity.Down:
                return new Zone(inputZone.MaxY, inputZone.Left, inputZone.Width, 1);
            case Gravity.Left:
                return new Zone(inputZone.Top, inputZone.Left, 1, inputZone.Height);
            case Gravity.Right:
                return new Zone(inputZone.Top, inputZone.MaxX, 1, inputZone.Height);
        }
        return inputZone;
    }

    private void SetZoneGravityExceptImmune(Zone zone, Gravity gravity) {
        SetZoneGravityAll(zone, gravity);
        SetZoneGravityAll(GetImmuneZone(zone, gravity), Gravity.Zero);
    }

    private void SetZoneGravityAll(Zone zone, Gravity gravity) {
        for (int y = zone.Top; y <= zone.MaxY; ++y) {
            for (int x = zone.Left; x <= zone.MaxX; ++x)
                _table[y, x] = gravity;
        }
    }

    public void GetNext(int tableX, int tableY, ref int nextTableX, ref int nextTableY) {
        Gravity gravity = _table[tableY, tableX];
        nextTableX = tableX;
        nextTableY = tableY;
        switch (gravity) {
            case Gravity.Up:
                nextTableY -= 1;
                break;
            case Gravity.Down:
                nextTableY += 1;
                break;
            case Gravity.Left:
                nextTableX -= 1;
                break;
            case Gravity.Right:
                nextTableX += 1;
                break;
        }
    }


}

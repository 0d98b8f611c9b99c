/*
 * Holds the state of one gem: id, type value, color, the cell it sits in, and the toy fields
 * (bonus flag, Type and BlockCounter). Beyond comparing colors it has no logic; the field logic
 * and the actions set and read these values.
 */
using System;
using UnityEngine;

public class Match3GemLogic {
    private int id;
    private int value;
    private int color;
    private Match3CellLogic cell;

    private bool isBonus;
    /// <summary>
    /// Hits still needed before the gem can be removed; while it is above 0, the fill step won't
    /// move the gem. It stays 0 for ordinary gems.
    /// </summary>
    private int blockCounter;

    private string type = string.Empty;

    public Match3GemLogic() {
    }

    public int GetId() {
        return id;
    }

    public void SetId(int newId) {
        id = newId;
    }

    public bool IsBonus {
        get {
            return isBonus;
        }
        set {
            isBonus = value;
        }
    }

    public int Value {
        get {
            return value;
        }
        set {
            this.value = value;
        }
    }

    public int Color {
        get {
            return color;
        }
        set {
            color = value;
        }
    }

    public int BlockCounter {
        get {
            return blockCounter;
        }
        set {
            blockCounter = value;
        }
    }

    public string Type {
        get {
            return type;
        }
        set {
            type = value;
        }
    }

    public Match3CellLogic Cell {
        get {
            return cell;
        }
        set {
            cell = value;
        }
    }

    /// <summary>
    /// Compares color only; Value is ignored.
    /// </summary>
    public bool Match(Match3GemLogic gem) {
        return Color == gem.Color;
    }
}

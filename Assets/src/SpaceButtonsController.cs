/*
 * Builds each level's answer buttons from per-level settings, using freshly shuffled color and
 * shape indexes, and keeps them locked or unlocked as a group. CreateButtons places the buttons,
 * starts their tint animations and passes the button list to the asteroids controller. Each tinter
 * reports back through OnButtonTinted, and TintEnd fires once the last one finishes. RemoveButtons
 * unregisters and destroys the buttons, so the next CreateButtons starts from empty lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpaceButtonsController : BaseComponent
{
    private SpaceShooterLogic logic;

    /// <summary>
    /// Fixed pools of indexes, six colors and five shapes, filled once in Init and reordered at the
    /// start of each CreateButtons.
    /// </summary>
    private List<int> colorIndexes = new List<int> ();
    private List<int> shapeIndexes = new List<int> ();

    private List<SpaceButtonTinter> tinters = new List<SpaceButtonTinter> ();
    private List<SpaceShooterButton> buttons = new List<SpaceShooterButton> ();

    /// <summary>
    /// Number of tinters still animating; it rises by one per created button and falls as each one
    /// reports.
    /// </summary>
    private int tintCounter;

    public event Action TintEnd;

    public List<SpaceShooterButton> Buttons
    {
        get { return buttons; }
    }

    public void Init (SpaceShooterLogic logic)
    {
        this.logic = logic;

        FillIndexes (colorIndexes, 6);
        FillIndexes (shapeIndexes, 5);
    }

    public void TintButtons ()
    {
        foreach ( var tinter in tinters ) {
            tinter.Tint ();
        }

        logic.soundPlayer.Play ("buttons_appear", false, 0f, false);
    }

    private void OnButtonTinted (SpaceButtonTinter tinter)
    {
        // Each handler is removed after it fires, so a tinter counts only once even if it is
        // reused.
        tinter.ButtonTinted -= OnButtonTinted;

        tintCounter--;

        // TintEnd fires only on the exact transition to zero, which is when the last button of the
        // level has finished tinting.
        if ( (tintCounter == 0) && (TintEnd != null) ) {
            TintEnd ();
        }
    }

    public void UnlockButtons ()
    {
        foreach ( var button in buttons ) {
            button.SetLock (false);
        }
    }

    public void LockButtons ()
    {
        foreach ( var button in buttons ) {
            button.SetLock (true);
        }
    }

    public void CreateButtons (int currentLevel)
    {
        // Each level vector packs three counts: x is the number of buttons, y the match mode and z
        // the shape mode.
        int colorsCount = (int) logic.settings.levelSettings[currentLevel].x;
        int matchesCount = (int) logic.settings.levelSettings[currentLevel].y;
        int shapesCount = (int) logic.settings.levelSettings[currentLevel].z;

        RandomizeColors ();
        RandomizeShapes ();
        for ( int i = 0; i < colorsCount; i++ ) {
            var colorIndex = GetColor (i, matchesCount);
            var patternIndex = GetShape (i, shapesCount);
            var button = logic.GetButton (colorIndex, patternIndex, logic.settings.buttonPositions[i]);
            tinters.Add (button.tinter);

            tintCounter++;
            button.tinter.ButtonTinted += OnButtonTinted;

            // The flag depends only on the level's settings, so each loop pass writes the same
            // value again.
            if ( shapesCount == 1 || shapesCount == 4 ) {
                logic.asteroidsController.allShapesSame = true;
            } else {
                logic.asteroidsController.allShapesSame = false;
            }

            if ( matchesCount == 0 ) {
                logic.asteroidsController.allColorsAvailable = true;
            } else {
                logic.asteroidsController.allColorsAvailable = false;
            }

            buttons.Add (button);
        }

        // Tinting starts only after all buttons exist, so tintCounter already holds the full count
        // before any tinter can report.
        TintButtons ();
        logic.asteroidsController.FillCurrentButtons (buttons);
    }

    public void RemoveButtons ()
    {
        foreach ( var button in buttons ) {
            logic.RemoveTouch (button.gameObject.GetComponent<TouchComponent> ());
            Destroy (button.gameObject);
        }
        buttons.Clear ();
        tinters.Clear ();
    }

    /// <summary>
    /// Receives the level's matchesCount as its second argument. When that is above zero, button i
    /// takes the i-th shuffled color. When it is zero, every button gets colorIndexes.Count, which
    /// is 6, one past the shuffled range 0–5.
    /// </summary>
    private int GetColor (int colorIndex, int colorsCount)
    {
        if ( (colorsCount > 0) ) {
            return colorIndexes[colorIndex];
        } else {
            return colorIndexes.Count;
        }
    }

    /// <summary>
    /// Receives shapesCount as its second argument. With 1 or 4, every button uses the first
    /// shuffled shape. With 0, button i takes the i-th shuffled shape. Any other value alternates
    /// by parity, so i=3 takes shapeIndexes[1] and i=2 takes shapeIndexes[0].
    /// </summary>
    private int GetShape (int shapeIndex, int matchesCount)
    {
        if ( (matchesCount == 4) || (matchesCount == 1) ) {
            return shapeIndexes[0];
        }

        if ( (matchesCount == 0) ) {
            return shapeIndexes[shapeIndex];
        }

        if ( shapeIndex % 2 == 1 ) {
            return shapeIndexes[1];
        }
        return shapeIndexes[0];
    }

    private void FillIndexes (List<int> indexes, int quantity)
    {
        for ( int i = 0; i < quantity; i++ ) {
            indexes.Add (i);
        }
    }

    private void RandomizeColors ()
    {
        // Sorting by a random key replaces the list with a newly ordered copy, so each level's
        // assignment differs.
        colorIndexes = colorIndexes.OrderBy (c => UnityEngine.Random.value).ToList ();
    }

    private void RandomizeShapes ()
    {
        shapeIndexes = shapeIndexes.OrderBy (c => UnityEngine.Random.value).ToList ();
    }
}

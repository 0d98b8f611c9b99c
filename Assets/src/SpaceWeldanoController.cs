/*
 * Drives the hero's and the laser's animations through label switchers that Init adds to them. A
 * shot plays a color-specific hero shoot label followed by default, and sets the laser to the
 * color's label. FallDown plays a fail, success, default sequence. HideWeldano resets the hero to
 * its start state and deactivates it, and ShowWeldano reactivates it and plays start then default.
 */
using System.Collections.Generic;
using Braredex.SWF;
using UnityEngine;

public class SpaceWeldanoController : BaseComponent
{
    private CustomEntityComponent entity;
    private LabelSwitcher labelSwitcher;
    private LabelSwitcher laserLabelSwitcher;

    private AnimationPlayer animation;

    private SpaceShooterSettings settings;

    public AnimationPlayer Animation
    {
        get
        {
            return animation ?? (animation = GetComponentInChildren<AnimationPlayer>());
        }
    }

    public void Init (CustomEntityComponent entity, CustomEntityComponent laser, BaseCustomLogic logic, SpaceShooterSettings settings)
    {
        this.entity = entity;

        this.settings = settings;
        labelSwitcher = gameObject.AddComponent<LabelSwitcher> ();
        laserLabelSwitcher = laser.gameObject.AddComponent<LabelSwitcher> ();
        labelSwitcher.Init (entity, logic);
        laserLabelSwitcher.Init (laser, logic);
    }

    public void Shoot (int colorIndex)
    {
        // The color index selects a name from the settings; the hero plays "shoot_" plus that
        // name, and the laser switches to the plain name.
        var colorString = settings.colors[colorIndex];
        var shootLabel = "shoot_" + colorString;
        var labels = new List<string> { shootLabel, "default" };
        labelSwitcher.SwitchLabels (labels, true, 0f);
        laserLabelSwitcher.SwitchLabel (colorString, false, 0.5f);
    }

    public void FallDown ()
    {
        var labels = new List<string> { "fail", "success", "default" };
        labelSwitcher.SwitchLabels (labels, true, 0f);
    }

    public void HideWeldano ()
    {
        // The entity is set back to its start state before the object is deactivated.
        entity.SetState ("start", WrapMode.Once, false, true, true);
        gameObject.SetActive (false);
    }

    public void ShowWeldano ()
    {
        var labels = new List<string> { "start", "default" };
        // The object is activated before its label switcher, attached to this same object, is
        // asked to play.
        gameObject.SetActive (true);
        labelSwitcher.SwitchLabels (labels, true, 0f);
    }
}

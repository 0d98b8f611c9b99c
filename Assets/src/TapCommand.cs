/*
 * Shows a tap circle on Source and does nothing when no entity matched.
 */
using Braredex.Tutorial;
using UnityEngine;

public class TapCommand : TutorialCommand
{
    public override void DoCommand()
    {
        if (Source != null)
        {
            Manager.Instance.HighlightTap(Source);
        }
    }
}

/*
 * Base for tutorial steps: one or two target objects and an action.
 */
using UnityEngine;

public abstract class TutorialCommand
{
    public GameObject Source { get; set; }
    public GameObject Destination { get; set; }

    public abstract void DoCommand();
}

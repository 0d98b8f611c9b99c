/*
 * Abstract MonoBehaviour for custom level logic, with a pause flag and an Init hook.
 */
using UnityEngine;

public abstract class BaseCustomLogic : MonoBehaviour
{
    public bool Paused
    {
        get;
        set;
    }

    public abstract void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario);
}

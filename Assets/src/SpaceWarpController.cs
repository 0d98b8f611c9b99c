/*
 * Plays a coloured warp effect. AddWarp stores the entity and colour, and WarpOn shows the entity
 * and runs Fire, which plays the start, idle and end animations in turn. Before each animation it
 * waits while the game logic is paused. Init and AddWarp must come before WarpOn.
 */
using System.Collections;
using Braredex.SWF;
using UnityEngine;

public class SpaceWarpController : BaseComponent
{
    private string color;
    private AnimationPlayer _animation;


    private AnimationPlayer Animation
    {
        get
        {
            // The player is looked up once and cached, so later AddWarp calls keep using the first
            // warp's player.
            return _animation ?? (_animation = warp.GetComponentInChildren<AnimationPlayer>());
        }
    }

    private CustomEntityComponent warp;
    private SpaceShooterLogic logic;

    public void Init(SpaceShooterLogic logic)
    {
        this.logic = logic;
    }

    public void AddWarp(CustomEntityComponent warp, string color)
    {
        this.warp = warp;
        this.color = color;
    }

    public void WarpOn()
    {
        warp.gameObject.SetActive(true);
        StartCoroutine("Fire");
    }

    public void WarpOff()
    {
        warp.gameObject.SetActive(false);
    }


    private IEnumerator Fire()
    {
        while (logic.Paused)
            yield return null;
        // Clip names are built from the colour, so "blue" gives "blue warp start".
        yield return StartCoroutine(Animation.PlayWithWait(color + " warp start"));

        while (logic.Paused)
            yield return null;
        yield return StartCoroutine(Animation.PlayWithWait(color + " warp idle"));

        while (logic.Paused)
            yield return null;
        yield return StartCoroutine(Animation.PlayWithWait(color + " warp end"));

        yield return null;
    }
}

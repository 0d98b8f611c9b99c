using System;
using Braredex.BaseLib;
using Braredex.SWF;
using UnityEngine;

/// <summary>
/// AnimatedButton drawn by an SWF animation. SetLabel chooses the label that PlayAnimation plays once, then
/// AnimationFinished is raised; ChangeState shows a state label at once; ChangeDirection turns the rotating icon.
/// </summary>
public class AnimatedButtonWithPlayer : AnimatedButton
{
    [SerializeField]
    private AnimationPlayer animationPlayer;

    public event Action<AnimatedButtonWithPlayer> AnimationFinished;

    private AnimationPlayer Player
    {
        get { return animationPlayer ?? (animationPlayer = GetComponentInChildren<AnimationPlayer>()); }
    }

    public void SetSortingOrder(int order)
    {
        Player.SortingOrder = order;
    }

    public void SetLabel(string label)
    {
        Player.LabelName = label;
    }

    public void ChangeState(string label)
    {
        Player.Play(label);
    }

    public void ChangeDirection(RotationComponent.RotationDirections direction)
    {
        RotationComponent rotation = GetComponentInChildren<RotationComponent>();
        if (rotation != null)
            rotation.Direction = direction;
    }

    public void PlayAnimation()
    {
        Player.OnPlayEnd -= OnPlayEnd;
        Player.OnPlayEnd += OnPlayEnd;
        Player.IsLooped = false;
        Player.Play();
    }

    private void OnPlayEnd(AnimationPlayer player)
    {
        player.OnPlayEnd -= OnPlayEnd;
        if (AnimationFinished != null)
            AnimationFinished(this);
    }

    public override void Reset()
    {
        base.Reset();
        AnimationFinished = null;
        Player.OnPlayEnd -= OnPlayEnd;
        Player.Stop();
    }
}

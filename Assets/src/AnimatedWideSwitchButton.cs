/*
 * Flips a boolean on each click and shows the matching one of two text objects. Its press
 * animation runs the base button animation and adds a short squash-and-stretch scale sequence. The
 * state starts on, and Start makes the visible text agree with that.
 */
using System.Collections.Generic;
using Weldano.View.Tween;
using UnityEngine;


public class AnimatedWideSwitchButton : AnimatedButton
{
    [SerializeField]
    private GameObject textOn;
    [SerializeField]
    private GameObject textOff;

    private bool m_switchedOn = true;

    void Start()
    {
        textOn.SetActive(true);
        textOff.SetActive(false);
    }

    protected override void DoAnimate()
    {
        base.DoAnimate();

        // Four scale steps of 0.1 each: taller and narrower, back to normal, slightly wider and
        // flatter, back to normal.
        var animationData = new List<TweenToData>
        {
            new TweenToData(new Vector3(0.95f, 1.10f, 1f), 0.1f),
            new TweenToData(new Vector3(1f, 1f, 1f), 0.1f),
            new TweenToData(new Vector3(1.025f, 0.95f, 1f), 0.1f),
            new TweenToData(new Vector3(1f, 1f, 1f), 0.1f)
        };

        Tweener.ScaleTo(transform, animationData);
    }

    protected override void DoOnClick()
    {
        base.DoOnClick();
        // Exactly one text object is visible after every click.
        m_switchedOn = !m_switchedOn;

        if (m_switchedOn)
        {
            textOn.SetActive(true);
            textOff.SetActive(false);
        }
        else
        {
            textOn.SetActive(false);
            textOff.SetActive(true);
        }
    }
}

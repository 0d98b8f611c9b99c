/*
 * Restarts a four-step squash-and-stretch scale tween on its own transform every time a short
 * timer elapses, then destroys its GameObject after four seconds.
 */
using Weldano.View.Tween;

using UnityEngine;

public class TestTweener : MonoBehaviour
{
    private float t = 0f;
    /// <summary>
    /// Seconds between restarts; at 0.01 this is usually every frame.
    /// </summary>
    private float timer = 0.01f;
    
    private void Start()
    {
    }
    
    private float t1 = 0f;
    private float destroyAfterSeconds = 4f;
    
    private void Update()
    {
        t += Time.deltaTime;
        t1 += Time.deltaTime;

        if (t >= timer)
        {
            // Each call goes through Tweener, which stops the previous scale tween on this
            // transform before starting the new one.
            Scale();
            t = 0;
        }
        
        if (t1 >= destroyAfterSeconds)
        {
            t1 = 0f;
            // Destroying the object fires TweenUtils.OnDestroy, which raises Finished so Tweener
            // drops its entry.
            Destroy(gameObject);            
        }
    }

    private void Scale()
    {
        // Each step lasts 0.1 s with no delay, so an uninterrupted run would take about 0.4 s plus
        // a frame between steps.
        var list = new System.Collections.Generic.List<TweenToData>()
        {
            new TweenToData(
                new Vector3(0.9f, 1.1f, 1f),
                0.1f),
            new TweenToData(
                new Vector3(1, 1, 1),
                0.1f),
            new TweenToData(
                new Vector3(1.075f, 0.95f, 1),
                0.1f),
            new TweenToData(
                new Vector3(1, 1, 1),
                0.1f),
        };

        transform.ScaleTo(list);
    }
    
    private void Move()
    {
        var list = new System.Collections.Generic.List<TweenToData>()
        {
            new TweenToData(
                new Vector3(1000, 1, 1),
                2f),
            new TweenToData(
                new Vector3(1, 1, 1),
                1f),
            new TweenToData(
                new Vector3(51, 300, -300f),
                0.1f,
                onStepCompleted: (tweenedTransform) =>
                {
                    Destroy(tweenedTransform.gameObject);
                }),
            new TweenToData(
                new Vector3(-600f, -300f, 1),
                5f
                ),
        };

        transform.MoveTo(list);
    }
}

/*
 * Moves an object along a wide circular arc from the right edge to the left edge of a zone taken
 * from its parent card's skin. It then starts again at a new random height, scale and speed.
 * StartMovement sets up each pass, and Move advances it every frame, calling StartMovement again
 * when the arc ends. Touching the object or pausing the card holds the motion; ending the touch or
 * resuming the card releases it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

[RequireComponent(typeof(TouchComponent))]
public class RandomMovementComponent : BaseComponent, ITouchResponsable
{
    Rect zone;
    Zone moveZone;
    float currentAlpha;
    float alphaSpeed;
    Vector2 startPoint;
    Vector2 endPoint;
    float speed;
    float scale;
    string moveZoneId = string.Empty;
    float startAlpha;
    float endAlpha;
    float radius;
    Vector2 center;
    bool inited = false;
    bool paused = false;

    float minSpeed = 150f;
    float maxSpeed = 250f;
    float minScale = 0.5f;
    float maxScale = 1f;

    void Start()
    {
        var card = transform.parent.GetComponent<CardComponent>();
        var touchComponent = GetComponent<TouchComponent>();
        var swf = transform.parent.GetComponentInChildren<SwfWrapper>();

        var skin = card.currentCard.skin;
        // moveZoneId is an index into the skin's zones; an index with no zone is logged and the
        // exception rethrown.
        var zoneIndex = int.Parse(moveZoneId);
        try
        {
            moveZone = skin.zones[zoneIndex];
        }
        catch(System.Exception e)
        {
            Debug.LogErrorStatistics("No zone for RandomMovementComponent");
            throw;
        }
        zone = moveZone.frame;

        touchComponent.OnTouchBegin += OnTouchBeginAction;
        touchComponent.OnTouch += OnTouchAction;
        touchComponent.OnTouchEnded += OnTouchEndedAction;

        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;

        // Starts held when the parent's animation is not playing.
        if (!swf.IsPlaying) paused = true;

        StartMovement();
    }

    private void OnDestroy()
    {
        LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
    }

    void OnLevelStateChanged(LevelState state)
    {
        if (state == LevelState.CardPlaying) paused = false;
        if (state == LevelState.CardPaused) paused = true;
    }

    void StartMovement()
    {
        var y = Random.Range(zone.yMin, zone.yMax);

        startPoint = new Vector2(zone.xMax, y);
        endPoint = new Vector2(zone.xMin, y);

        scale = Random.Range(minScale, maxScale);

        // The centre sits (10 + 15 × scale) zone heights below the top edge, e.g. 17.5 for scale
        // 0.5, so the radius is large and the arc nearly flat. Both ends are symmetric about the
        // centre's x, so they share one radius. Both lie above the centre, so the right end has
        // the smaller angle and alpha increases from start to end.
        center = new Vector2(zone.xMin + zone.width / 2f, zone.yMax - (10f + 15f * scale) * zone.height);

        var sv = startPoint - center;
        var ev = endPoint - center;

        startAlpha = Mathf.Atan2(sv.y, sv.x);
        endAlpha = Mathf.Atan2(ev.y, ev.x);
        radius = Mathf.Sqrt(sv.x * sv.x + sv.y * sv.y);

        speed = scale * Random.Range(minSpeed, maxSpeed);
        // Angular speed that gives speed units per second along the arc; speed scales with size,
        // so smaller objects move more slowly.
        alphaSpeed = speed / radius;

        if (!inited)
        {
            // The first pass begins at a random point along the arc; later passes start at the
            // right edge.
            currentAlpha = Random.Range(startAlpha, endAlpha);
            inited = true;
        }
        else
        {
            currentAlpha = startAlpha;
        }

        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        float currentTime = Time.time;

        // z and the renderer's sorting order are both scale × 100 (80 for scale 0.8), so bigger
        // objects get higher sorting orders.
        float currentScale = scale * 100f;

        var renderer = gameObject.GetComponentInChildren<Renderer>();

        while (currentAlpha < endAlpha)
        {
            if (!paused)
            {
                currentAlpha += alphaSpeed * (Time.time - currentTime);

                transform.localPosition = new Vector3(center.x + radius * Mathf.Cos(currentAlpha), center.y + radius * Mathf.Sin(currentAlpha), currentScale);
                transform.localScale = new Vector3(scale, scale, scale);

                renderer.sortingOrder = (int)currentScale;
            }

            // Updated while held too, so paused time is not added when motion resumes.
            currentTime = Time.time;

            yield return null;
        }

        // Starts a fresh pass in a new coroutine, and this one ends.
        StartMovement();
    }

    public void OnTouchBeginAction(Vector2 pos)
    {
        paused = true;
    }

    public void OnTouchAction(Vector2 pos)
    {

    }

    public void OnTouchEndedAction(bool fromHiding, Vector2 pos)
    {
        paused = false;
    }
}

/*
 * Moves and animates a map figure between level markers. Init must run first, because it creates
 * the animation player that StartLevel and JumpFromLevel drive by label. Both coroutines start an
 * eased Move without waiting for it, so the slide plays alongside the label sequence and only the
 * animation is awaited. Every placement fixes z at 1500 and adds one of two offsets: one beside
 * the level for idling, or one onto it for playing.
 */
using System.Collections;
using Braredex.SWF;
using UnityEngine;

public class MapCharacter : MonoBehaviour
{
    public Vector3 Position
    {
        get { return cachedTransform.position; }
    }

    public string JumpStartLabel { get { return "[0] jump start"; } }
    public string JumpEndLabel { get { return "[0] jump end"; } }
    public string LevelStartLabel { get { return "[0] level start"; } }
    public string LevelEndLabel { get { return "[0] level end"; } }
    public string LoopLabel { get { return "[0] loop"; } }
    public string IdleLabel { get { return "[0] idle"; } }

    /// <summary>
    /// Stays null until Init runs, and both jump coroutines play labels on it.
    /// </summary>
    private AnimationPlayer playerAnimation;
    private Transform cachedTransform;
    private GameObject playerGameObject;
    /// <summary>
    /// Puts the idling figure 70 units left of and 40 below the level marker; the on-level offset
    /// below sits just 15 units below its centre.
    /// </summary>
    private readonly Vector3 playerIdleOffset = new Vector3(-70f, -40f, 0f);
    private readonly Vector3 playerOnLevelOffset = new Vector3(0f, -15f, 0f);

    private void Awake()
    {
        cachedTransform = transform;
    }

    public IEnumerator StartLevel(Transform levelView)
    {
        var startPos = gameObject.transform.position;
        var endPos = new Vector3(levelView.position.x, levelView.position.y, 1500f) + playerOnLevelOffset;

        // Move is not awaited, so the figure slides during the jump labels and its 0.3 second
        // slide may end before or after them.
        StartCoroutine(Move(startPos, endPos, 0.3f));

        yield return StartCoroutine(JumpInLevel(playerAnimation));
    }

    private IEnumerator JumpInLevel(AnimationPlayer swf)
    {
        // Each label finishes before the next starts, and the loop label bridges jump start and
        // jump end.
        yield return StartCoroutine(swf.PlayWithWait(JumpStartLabel));
        swf.Play(LoopLabel, false);
        yield return StartCoroutine(swf.PlayWithWait(JumpEndLabel));
        AudioProvider.SoundPlayer.PlayStaticSound("StaticSounds/WorldSelector/level_tap", false);
        yield return StartCoroutine(swf.PlayWithWait(LevelStartLabel));
    }

    public void Init(GameObject playerControllerObj)
    {
        // The animation lives on a new child of the controller object, not on this object.
        playerGameObject = new GameObject("player");
        playerGameObject.transform.parent = playerControllerObj.transform;
        // NOTE hide player by default
        transform.localPosition = Vector3.down * -1000f;

        var swf = Resources.Load<FileAsset>("Characters/weldanoOnMap.swf");
        var idleLabel = IdleLabel;
        playerAnimation = playerGameObject.AddComponent<AnimationPlayer>();
        playerAnimation.SetData(swf, idleLabel);
        playerAnimation.Play();
    }

    public void PlaceOnLevel(Transform levelTransform)
    {
        cachedTransform.position = new Vector3(levelTransform.position.x, levelTransform.position.y, 1500f) + playerIdleOffset;
    }

    public void PlaceOnLevelFinish(Transform levelTransform)
    {
        cachedTransform.position = new Vector3(levelTransform.position.x, levelTransform.position.y, 1500f) + playerOnLevelOffset;
        // The figure is first moved onto the level spot, then disabled so it is not drawn.
        gameObject.SetActive(false);
    }

    public IEnumerator JumpFromLevel(LevelView level, Transform nextLevelTransform)
    {
        yield return playerAnimation.PlayWithWait(LevelEndLabel);
        var levelObj = level.transform;
        // With no next level, the figure lands on the idle spot beside the same level.
        var jumpToLevelObj = nextLevelTransform ?? levelObj;
        var startPos = new Vector3(levelObj.position.x, levelObj.position.y, 1500f) + playerOnLevelOffset;
        var endPos = new Vector3(jumpToLevelObj.position.x, jumpToLevelObj.position.y, 1500f) + playerIdleOffset;

        StartCoroutine(Move(startPos, endPos, 0.3f));

        yield return StartCoroutine(playerAnimation.PlayWithWait(JumpStartLabel));
        playerAnimation.Play(LoopLabel, false);
        yield return StartCoroutine(playerAnimation.PlayWithWait(JumpEndLabel));
        playerAnimation.Play(IdleLabel, true);
    }

    private IEnumerator Move(Vector3 from, Vector3 to, float duration)
    {
        var startTime = Time.time;
        // The loop can stop just short of a value of 1, so the final assignment snaps to the exact
        // end.
        while (Time.time - startTime < duration)
        {
            var value = (Time.time - startTime) / duration;
            cachedTransform.position = EaseInOutSine(from, to, value);
            yield return null;
        }
        cachedTransform.position = to;
    }

    private Vector3 EaseInOutSine(Vector3 start, Vector3 end, float value)
    {
        end -= start;
        // Follows half a cosine wave: a value of 0 gives start, 1 gives end, and 0.5 gives the
        // midpoint. For example, moving x from 0 to 100 at a value of 0.5 yields 50.
        return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1) + start;
    }
}

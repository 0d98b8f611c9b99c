/*
 * Scrolls a row of blocks endlessly across a rectangular zone. InitMovement lays the objects end
 * to end from a starting point, and each block travels from where it was placed to the far edge of
 * the zone. Once StartMovement runs the MoveBlocks coroutine, a block that finishes is put behind
 * the current last block and sent off again, so the row keeps cycling. Optional gaps between
 * blocks come from SetUpHoles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovementLoopComponent : BaseComponent {

    public MovementType type;
    public Rect movementZone;
    public MovementSettings settings;

    private float holesWidth;
    private bool isMoving;
    private Coroutine moveCoroutine;
    private float speed;
    private AlignmentType align;
    private Vector3 firstPos;
    private MovementSettings movementSettings;

    private bool holesFixed = true;
    private Vector2 holesMinMax = new Vector2(1, 1);

    private List<PlatformBlock> blocks = new List<PlatformBlock>();

    public bool IsPaused { get; set; }

    /// <summary>
    /// Passing (1,1) keeps every gap exactly holesWidth. Any other range switches to gaps of
    /// holesWidth times a random factor from that range, and nothing here switches back. Call it
    /// before InitMovement so the first layout already has gaps.
    /// </summary>
    public void SetUpHoles(float holesWidth, Vector2 holesMinMax)
    {
        if (holesMinMax != new Vector2(1, 1))
        {
            this.holesMinMax = holesMinMax;
            holesFixed = false;
        }

        this.holesWidth = holesWidth;
    }


    public enum AlignmentType
    {
        Bottom,
        Top,
        Left,
        Right,
        None
    }

    /// <summary>
    /// Defaults are prepared here so InitMovement can run without settings.
    /// </summary>
    public MovementLoopComponent()
    {
        MoveOnce = false;
        movementSettings = DefaultMovementSettings();
    }

    public MovementSettings DefaultMovementSettings()
    {
        MovementSettings settings = new MovementSettings();
        Zone zone = new Zone();
        zone.id = "001";
        zone.placementType = "none";
        zone.frame = new Rect(-374, -812, 600, 1624);

        settings.movementType = MovementType.HorizontalFromRightToLeftMovement;
        settings.movementZone = zone;
        settings.minSpeed = 30f;
        settings.maxSpeed = 30f;
        return settings;
    }

    private Vector3 AlignPosition(PlatformBlock block, Vector3 pos)
    {
        // Bottom puts the block's centre half its height above firstPos.y, so its lower edge rests
        // on that line. Top, Left and Right do the same against the matching edge, and None keeps
        // the position as given. Example: firstPos.y -500, height 80, Bottom gives centre y -460.
        switch (align)
        {
            case AlignmentType.Bottom:
                return new Vector3(pos.x, firstPos.y + block.height / 2, pos.z);
            case AlignmentType.Top:
                return new Vector3(pos.x, firstPos.y - block.height / 2, pos.z);
            case AlignmentType.Left:
                return new Vector3(firstPos.x + block.width / 2, pos.y, pos.z);
            case AlignmentType.Right:
                return new Vector3(firstPos.x - block.width / 2, pos.y, pos.z);
            default:
                return pos;
        }
    }

    public void InitMovement(List<GameObject> gameObjs, Vector3 firstPos, AlignmentType align = AlignmentType.None, MovementSettings setts = null)
    {
        // Null settings fall back to DefaultMovementSettings: right-to-left movement at speed 30.
        settings = setts ?? movementSettings;

        type = settings.movementType;
        movementZone = settings.movementZone.frame;
        this.align = align;
        this.firstPos = firstPos;

        for (int i = 0; i < gameObjs.Count; i++)
        {
            GameObject go = gameObjs[i];
            PlatformBlock block = GenerateBlock(go);

            block.isEmpty = false;
            // The first block can't be placed after a previous one because the list is still
            // empty, so it goes to firstPos. Each later block follows the one added just before
            // it.
            if (i == 0)
            {
                block.cashedTransform.localPosition = AlignPosition(block, firstPos);
            }
            else
            {
                Vector3 beginPos = GetStartPoint(block);
                beginPos = AlignPosition(block, beginPos);
                block.cashedTransform.localPosition = beginPos;
            }
            SetMovementPoints(block);

            blocks.Add(block);
        }

        // Replaces the speed each block was given in SetMovementPoints, which still held the value
        // from before this call.
        SetSpeed(settings.minSpeed);
    }
    public bool MoveOnce { get; set; }

    /// <summary>
    /// Uses the SwfWrapper content rect or, without one, the SpriteRenderer bounds, scaled by the
    /// parent's x scale. The object needs a parent and one of these two components.
    /// </summary>
    private float GetWidth(GameObject go)
    {
        if (go.GetComponent<SwfWrapper>() != null)
        {
            return go.GetComponent<SwfWrapper>().ContentRect.width * go.transform.parent.localScale.x;
        }
        else
        {
            return go.GetComponent<SpriteRenderer>().bounds.size.x * go.transform.parent.localScale.x;
        }
    }

    /// <summary>
    /// Same as GetWidth, on the y axis.
    /// </summary>
    private float GetHeight(GameObject go)
    {
        if (go.GetComponent<SwfWrapper>() != null)
        {
            return go.GetComponent<SwfWrapper>().ContentRect.height * go.transform.parent.localScale.y;
        }
        else
        {
            return go.GetComponent<SpriteRenderer>().bounds.size.y * go.transform.parent.localScale.y;
        }
    }

    public void SetSpeed(float nSpeed)
    {
        speed = nSpeed;
        foreach (PlatformBlock b in blocks)
        {
            b.SetSpeed(speed);
        }
    }

    public float GetSpeed()
    {
        return speed;
    }

    private void PlaceAfterLast(PlatformBlock block)
    {
        // With MoveOnce set, a finished block stays where it is instead of moving behind the last
        // block.
        if (MoveOnce) return;
        Vector3 beginPos = GetStartPoint(block);
        block.cashedTransform.localPosition = beginPos;
    }

    private Vector3 GetStartPoint(PlatformBlock block)
    {
        // The new spot is measured from the current last block and keeps this block's own
        // cross-axis coordinate. Horizontal spacing uses 95% of the new block's half-width, so
        // neighbours overlap slightly; vertical spacing is edge to edge. Example, right to left:
        // last at x 100 with width 200, new width 100, no gaps: 100 + 100 + 47.5 = 247.5.
        PlatformBlock last = blocks[blocks.Count - 1];
        Vector3 lastPos = last.cashedTransform.localPosition;
        Vector3 cPos = block.GetPosition();
        switch (type)
        {
            case MovementType.VerticalFromBottomToTopMovement:
                Vector3 sPos = new Vector3(cPos.x, lastPos.y + last.height / 2 + block.height / 2, lastPos.z);
                if (holesWidth > 0)
                {
                    // Extra gap beyond the normal spacing, either fixed or scaled by the random
                    // factor from SetUpHoles.
                    float holes = (holesFixed ? holesWidth : holesWidth * Random.Range(holesMinMax.x, holesMinMax.y));
                    sPos.y += holes;
                }
                return sPos;
            case MovementType.VerticalFromTopToBottomMovement:
                sPos = new Vector3(cPos.x, lastPos.y - last.height / 2 - block.height / 2, lastPos.z);
                if (holesWidth > 0)
                {
                    float holes = (holesFixed ? holesWidth : holesWidth * Random.Range(holesMinMax.x, holesMinMax.y));
                    sPos.y -= holes;
                }
                return sPos;
            case MovementType.HorizontalFromLeftToRightMovement:
                sPos = new Vector3(lastPos.x - last.width / 2 - 0.95f * block.width / 2, cPos.y, lastPos.z);
                if (holesWidth > 0)
                {
                    float holes = (holesFixed ? holesWidth : holesWidth * Random.Range(holesMinMax.x, holesMinMax.y));
                    sPos.x -= holes;
                }
                return sPos;
            case MovementType.HorizontalFromRightToLeftMovement:
                sPos = new Vector3(lastPos.x + last.width / 2 + 0.95f * block.width / 2, cPos.y, lastPos.z);
                if (holesWidth > 0)
                {
                    float holes = (holesFixed ? holesWidth : holesWidth * Random.Range(holesMinMax.x, holesMinMax.y));
                    sPos.x += holes;
                }
                return sPos;
            default:
                return new Vector3(0, 0);
        }
    }

    private Vector3 GetEndPoint(PlatformBlock block)
    {
        // Only the moving axis changes: the path ends at the zone edge the block travels toward.
        Vector3 lastPos = block.cashedTransform.localPosition;
        switch (type)
        {
            case MovementType.VerticalFromBottomToTopMovement:
                return new Vector3(lastPos.x, movementZone.y + movementZone.height, lastPos.z);
            case MovementType.VerticalFromTopToBottomMovement:
                return new Vector3(lastPos.x, movementZone.y, lastPos.z);
            case MovementType.HorizontalFromLeftToRightMovement:
                return new Vector3(movementZone.x + movementZone.width, lastPos.y, lastPos.z);
            case MovementType.HorizontalFromRightToLeftMovement:
                return new Vector3(movementZone.x, lastPos.y, lastPos.z);
            default:
                return new Vector3(0, 0);
        }
    }

    private PlatformBlock GenerateBlock(GameObject go)
    {
        PlatformBlock block = new PlatformBlock { isEmpty = false };
        block.SetGameObject(go);
        block.height = GetHeight(go);
        block.width = GetWidth(go);

        return block;
    }

    private void SetMovementPoints(PlatformBlock platformBlock)
    {
        Vector3 start = platformBlock.cashedTransform.localPosition;
        Vector3 end = GetEndPoint(platformBlock);
        platformBlock.SetMovePoints(start, end);
        platformBlock.SetSpeed(speed);
    }


    IEnumerator MoveBlocks()
    {
        while (isMoving)
        {
            // Either IsPaused or a non-zero PauseCounter skips this frame's movement but keeps the
            // loop alive.
            if (!IsPaused && PauseCounter == 0)
            {
                int done = -1;
                for (int i = 0; i < blocks.Count; i++)
                {
                    PlatformBlock block = blocks[i];
                    if (block != null && block.Move())
                    {
                        // If several blocks finish in the same frame, only the highest index is
                        // recycled in that frame.
                        done = i;
                    }
                }
                if (done != -1)
                {
                    PlatformBlock blck = blocks[done];
                    // Removing first makes PlaceAfterLast measure from the block that is now last.
                    // Appending keeps list order the same as the order in which blocks follow each
                    // other.
                    blocks.RemoveAt(done);
                    PlaceAfterLast(blck);
                    SetMovementPoints(blck);
                    blocks.Add(blck);
                }
            }
            yield return null;
        }
    }

    public void StartMovement()
    {
        // The isMoving guard stops a second call from starting another coroutine.
        if (!isMoving)
        {
            isMoving = true;
            moveCoroutine = StartCoroutine(MoveBlocks());
        }
    }

    public void StopMovement()
    {
        if (isMoving)
        {
            StopCoroutine(moveCoroutine);
            isMoving = false;
        }
    }

    void OnDrawGizmos()
    {
        // Draws an editor outline of the movement zone at z -150, with a marker at the component's
        // position.
        Gizmos.color = Color.magenta;
        Vector2 pos = settings.movementZone.frame.position;
        Vector2 size = settings.movementZone.frame.size;
        float x = pos.x + size.x;
        float y = pos.y + size.y;
        Gizmos.DrawLine(new Vector3(pos.x, y, -150), new Vector3(x, y, -150));
        Gizmos.DrawLine(new Vector3(pos.x, pos.y, -150), new Vector3(pos.x, y, -150));
        Gizmos.DrawLine(new Vector3(pos.x, pos.y, -150), new Vector3(x, pos.y, -150));
        Gizmos.DrawLine(new Vector3(x, pos.y, -150), new Vector3(x, y, -150));
        Gizmos.DrawSphere(transform.position, 1f);
    }
}

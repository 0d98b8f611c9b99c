/*
 * Turns touch drags into MRProcessInput actions on the game manager's queue, but only while its
 * inputEnabled flag is on. Each move event treats the path from the previous touch point to the
 * current one as a segment. It collects every active cell whose gemCollisionRadius circle that
 * segment crosses, sorts the hits nearest-first and enqueues them. Lifting the finger enqueues an
 * empty list. The begin handler must run first so lastPosition holds the start of the first
 * segment.
 */
using Velnezo.StandAloneGames.MainLogic;
using System.Collections.Generic;
using System;
using Velnezo.StandAloneGames;
using UnityEngine;

public class MRControl : PlayableComponent, ITouchResponsable
{
    public MRGameManager GameManager {get; set;}
    MRGui view;

    Vector3 lastPosition;
    Vector3 currentPosition;

    bool IsInputEnabled()
    {
        return GameManager.inputEnabled;
    }

    void Awake()
    {
        GameManager = MRGameManager.Instance;
        view = GameManager.gui;
    }

    public void OnTouchBeginAction(Vector2 position)
    {
        if (!IsInputEnabled())
        {
            return;
        }

        lastPosition = Camera.main.ScreenToWorldPoint(position);
        currentPosition = lastPosition;
    }

    public void OnTouchAction(Vector2 position)
    {
        if (!IsInputEnabled())
        {
            return;
        }

        currentPosition = Camera.main.ScreenToWorldPoint(position);

        // An unmoved touch adds nothing once stored input exists; while storedInput is null or
        // empty, the same point is still tested against the cells.
        if(currentPosition == lastPosition && MRProcessInput.storedInput != null && MRProcessInput.storedInput.Count > 0) return;

        var input = CheckForCollisions();
        if(input.Count > 0)
        {
            var action = new MRProcessInput(input);
            GameManager.EnqueueAction(action);
        }

        // Advancing lastPosition makes the next move event test only the newly covered stretch.
        lastPosition = currentPosition;
    }

    public void OnTouchEndedAction(bool fromHiding, Vector2 position)
    {
        if (!IsInputEnabled())
        {
            return;
        }
        var action = new MRProcessInput(new List<int>());
        GameManager.EnqueueAction(action);
    }

    /// <summary>
    /// Treats x and y as indices into GetCells(), so cell ids must match list positions. Distances
    /// within 0.0001 compare equal; otherwise the cell nearer to lastPosition sorts first.
    /// </summary>
    int CompareByLength(int x, int y)
    {
        var cells = view.gameField.GetCells();
        float distToX = Vector3.Distance(cells[x].position, lastPosition);
        float distToY = Vector3.Distance(cells[y].position, lastPosition);

        if(Math.Abs(distToX - distToY) < 0.0001) return 0;

        return distToX > distToY ? 1 : -1;
    }

    List<int> CheckForCollisions()
    {
        var resInput = new List<int>();
        var cells = view.gameField.GetCells();
        for(var i = 0; i < cells.Count; ++i)
        {
            var cell = cells[i];
            var inCollision = false;
            if(cell.IsActive)
            {
                inCollision = CircleBySegmentIntersect(lastPosition, currentPosition, cell.GetPosition(), GameManager.settings.gemCollisionRadius);
            }
            
            if(inCollision)
            {
                resInput.Add(cell.GetId());
            }
        }

        if(resInput.Count > 0)
        {
            resInput.Sort(CompareByLength);
        }

        return resInput;
    }

    /// <summary>
    /// The Vector2 parameters drop z. With d = point2 - point1, a = |d|², b = 2 d·(point1 - center)
    /// and c = |point1 - center|² - r², the squared distance minus r² at t along the segment is
    /// a·t² + b·t + c. Its minimum lies at t = -b/(2a), so the code tests the start point, the
    /// minimum (4ac - b²) or the end point. Example: (0,0)→(10,0), center (5,3), r 4 gives a=100,
    /// b=-100, c=18 and 4ac-b²=-2800, so true. Exact tangency returns false.
    /// </summary>
    bool CircleBySegmentIntersect(Vector2 point1, Vector2 point2, Vector2 center, float radius)
    {
        var a = (point2.x-point1.x) * (point2.x-point1.x) + (point2.y-point1.y) * (point2.y-point1.y);
        var b = 2 * ((point2.x-point1.x) * (point1.x-center.x)+(point2.y-point1.y) * (point1.y-center.y));
        var c = center.x*center.x + center.y*center.y + point1.x*point1.x + point1.y*point1.y - 2*(center.x*point1.x + center.y*point1.y) - radius * radius;
        
        if(-b < 0){ return (c < 0);}
        if(-b < (2*a)){ return ((4*a*c - b*b) < 0);}

        return (a+b+c < 0);
    }

}

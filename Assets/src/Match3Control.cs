/*
 * Turns touches on the match-3 board into queued input actions. Each move sample forms a segment
 * from the previous touch point to the current one. Every active cell whose collision circle that
 * segment crosses is collected, sorted nearest first from the segment start, and enqueued as a
 * Match3ProcessInput. Releasing enqueues an empty list. While the game manager has input disabled,
 * all handlers do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3Control : PlayableComponent, ITouchResponsable
{

    private Match3GameManager gameManager;

    private Match3View view;

    private Vector3 lastPosition;
    private Vector3 currentPosition;

    private void Awake()
    {
        gameManager = Match3GameManager.Instance;
        view = Match3View.Instance;
    }

    private bool IsInputEnabled()
    {
        return gameManager.inputEnabled;
    }

    public void OnTouchBeginAction(Vector2 position)
    {
        if (!IsInputEnabled()) return;
        lastPosition = Camera.main.ScreenToWorldPoint(position);
        currentPosition = lastPosition;
    }

    public void OnTouchAction(Vector2 position)
    {
        if (!IsInputEnabled()) return;
        currentPosition = Camera.main.ScreenToWorldPoint(position);
        
        // A touch that has not moved is still tested while no input is stored, so a touch that
        // starts on a gem can hit it without moving.
        if (currentPosition == lastPosition && Match3ProcessInput.storedInput != null && Match3ProcessInput.storedInput.Count > 0) return;

        List<int> collisions = CheckForCollisions();
        if (collisions.Count > 0)
        {
            Match3ProcessInput inputAction = new Match3ProcessInput(collisions);
            gameManager.EnqueueAction(inputAction);
        }
        
        // Moving the start point forward means the next sample tests only the newly swept segment.
        lastPosition = currentPosition;
    }

    public void OnTouchEndedAction(bool fromHiding, Vector2 position)
    {
        if (!IsInputEnabled()) return;

        Match3ProcessInput inputAction = new Match3ProcessInput(new List<int>());
        gameManager.EnqueueAction(inputAction);
    }

    /// <summary>
    /// Uses x and y as indexes into the cell list, so cell ids must equal their list positions.
    /// </summary>
    private int CompareByLength(int x, int y)
    {
        List<Match3CellGUI> cells = view.gameField.GetCells();
        float xValue = Vector3.Distance(cells[x].position, lastPosition);
        float yValue = Vector3.Distance(cells[y].position, lastPosition);

        if (xValue == yValue)
        {
            return 0;
        }
        return (xValue > yValue) ? 1 : -1;
    }


    private List<int> CheckForCollisions()
    {
        List<int> cellIds = new List<int>();
        List<Match3CellGUI> cells = view.gameField.GetCells();

        for (int i = 0; i < cells.Count; ++i)
        {
            Match3CellGUI cellView = cells[i];
            bool collision = false;
            if (cellView.IsActive)
            {
                collision = CircleBySegmentIntersect(lastPosition, currentPosition, cellView.GetPosition(), gameManager.settings.gemCollisionRadius);
            }

            if (collision)
            {
                cellIds.Add(cellView.GetId());
            }
        }

        if (cellIds.Count > 0)
        {
            cellIds.Sort(CompareByLength);
        }

        return cellIds;
    }

    /// <summary>
    /// http://www.codeproject.com/Articles/19799/Simple-Good-Circle-Segment-Collision-Detection-Al
    /// </summary>
    private bool CircleBySegmentIntersect(Vector2 point1, Vector2 point2, Vector2 center, float radius)
    {
        // Expands |P1 + t(P2 - P1) - center|² - r² into At² + Bt + C, whose lowest point is at t =
        // -B/2A. If that point is before the segment, the start is tested; if inside, the minimum
        // is tested; if after, the end is tested. Arguments arrive as Vector2, so z is dropped.
        // Example: (0,0) to (10,0), centre (5,3), r 4 gives A 100, B -100, C 18; 7200 - 10000 < 0,
        // so it is a hit.
        float A = (point2.x - point1.x) * (point2.x - point1.x) + (point2.y - point1.y) * (point2.y - point1.y);
        float B = 2f * ((point2.x - point1.x) * (point1.x - center.x) + (point2.y - point1.y) * (point1.y - center.y));
        float C = center.x * center.x + center.y * center.y + point1.x * point1.x + point1.y * point1.y - 2f * (center.x * point1.x + center.y * point1.y) - radius * radius;
        float bb = -B;
        if (bb < 0)
        {
            return C < 0;
        }
        if (bb < 2f * A)
        {
            return (4f * A * C - B * B < 0);
        }
       
        return A + B + C < 0;
    }
}

/*
 * Drives one shot ball. It follows a drag on the sling, predicts a route to a free grid cell and
 * then moves along that route. BubbleBallSling forwards touches to BeginTouch, MoveTouch and
 * EndTouch of logic.currentBall. Each changed move rebuilds targetPoints and targetCell through
 * Verify, which recurses through side bounces. EndTouch reserves the target cell, clears
 * logic.currentBall and starts MoveObject, which plays one leg per route point and leaves the next
 * leg or the landing to Stop. When a cell clears the ball, SetState and SubscribeForEvent play its
 * end animation, return it to the pool and raise AfterBallBang.
 */
using System.Collections;
using System.Collections.Generic;
using Braredex.SWF;
using UnityEngine;
using System;

public class BubbleBall : BaseComponent
{
	/// <summary>
	/// Last touch point handled while dragging, with z forced to 990. Vector3.zero means no move
	/// has been handled since the drag began, so the next MoveTouch always recomputes.
	/// </summary>
	private Vector3 movePosition;
	/// <summary>
	/// Null when the predicted route ends in a side exit or finds no free cell. EndTouch and Stop
	/// act on a cell only when this is set.
	/// </summary>
	private int[] targetCell;		//TargetCell[0] - row number, TargetCell[1] - column number
	private DottedLine dottedLine;
	private bool isDragging;
	private float accumulatedTime = 0;
	/// <summary>
	/// Rebuilt on each changed MoveTouch. It holds the wall bounce points in order, then the
	/// landing point, and MoveObject walks it with moveCounter.
	/// </summary>
	private List<Vector3> targetPoints;		//List of points for throw route
	/// <summary>
	/// Occupied cells crossed by the aim rays in one Verify call, all from a single row. The list
	/// is emptied at the end of every Verify.
	/// </summary>
	public List<BubbleNumberCell> lastCells = new List<BubbleNumberCell>();

	private int moveCounter = 0;		//target point index
	public bool isBonus = false;
	/// <summary>
	/// Действие в момент падения шарика в поле
	/// </summary>
	public event System.Action<BubbleBall> AfterBallBang; 
	public int bonusIndex = 0;
	public int color;
	public CustomEntityComponent entity;
	public BubbleNumberCell lastCell;
	public Transform cashedTransform;
	public SwfWrapper wrapper;
	private Braredex.SWF.AnimationPlayer animation;

	private BubbleNumberLogic logic;
	/// <summary>
	/// Number of side bounces on the predicted route. Stop counts it down to play a wall sound at
	/// each intermediate point.
	/// </summary>
	private int wallCollisionCount = 0;

	public AnimationPlayer Animation
	{
		get
		{
			return animation ?? (animation = GetComponentInChildren<AnimationPlayer>());
		}
	}


	/// <summary>
	/// Reads logic, so Init must have run before Unity calls Start.
	/// </summary>
	private void Start()
	{
		dottedLine = logic.line;
		wrapper = GetComponent<SwfWrapper>();
	}

	public void Init(int color, CustomEntityComponent entity, BubbleNumberLogic logic, bool isBonus = false)
	{
		// Bonus balls are kept in logic.bonusBalls and stay hidden until
		// BubbleBonusController.ChargeBonus shows them through SetDefaultState.
		if (isBonus)
		{
			logic.bonusBalls.Add(this);
			gameObject.SetActive(false);
			this.isBonus = isBonus;
		}
		
		this.logic = logic;
		this.entity = entity;
		this.color = color;
		cashedTransform = transform;
	}

	public void BeginTouch(Vector2 position)
	{
		var touchPos = Camera.main.ScreenToWorldPoint(position);
		var contentRect = wrapper.ContentRect;
		wallCollisionCount = 0;
		// A drag starts only when the touch lands inside the ball's drawn content, compared in x
		// and y.
		if (contentRect.Contains(touchPos))
		{
			isDragging = true;
			cashedTransform.localPosition = touchPos;
			if (logic.IsTutorialOn)
			{
				logic.tutorialHandler.OnDragStart();
			}
			logic.soundPlayer.Play("sling_aim");
		}

	}

	public void MoveTouch(Vector2 position)
	{
		if (!isDragging)
		{
			return;
		}

		var touchPos = Camera.main.ScreenToWorldPoint(position);
		if (movePosition == Vector3.zero || (Vector2)touchPos != (Vector2)movePosition)
		{
			// Touches higher than 1 unit below the aim point cancel the drag. This keeps the y of
			// every speed vector positive, so the formulas that divide by speed.y never divide by
			// zero.
			if (touchPos.y > logic.settings.aimPosition.y - 1f)
			{
				MoveBack();
				return;
			}
			movePosition = touchPos;
			movePosition.z = 990;
			targetPoints = new List<Vector3>();
			targetCell = null;
			HideDottedLine();
			// The pull is clamped to 100 units along the touch direction. Example: aim (0,-400)
			// and touch (0,-600) are 200 apart, so normPower is 0.5, vect becomes (0,100) and the
			// ball sits at (0,-500).
			if (Vector3.Distance(logic.settings.aimPosition, movePosition) > 100)
			{
			    var vect = logic.settings.aimPosition - movePosition;
				var normPower = 100f / Vector3.Distance(logic.settings.aimPosition, movePosition);
				vect *= normPower;
				cashedTransform.localPosition = logic.settings.aimPosition - vect;
			}
			else
			{
				cashedTransform.localPosition = movePosition;
			}

			// The sling and ropes follow the clamped position before the route is computed from
			// that same position.
			logic.AlignSlingHandle(cashedTransform.localPosition);
            logic.slingRope.SetRopes();
			CalculateTargetPoints(cashedTransform.localPosition);
		}
	}

	public void EndTouch(bool flag, Vector2 position)
	{
		if (!isDragging)
		{
			return;
		}

		if (targetPoints == null || targetPoints.Count < 1)
		{
			MoveBack();
			return;
		}

		// Reserves the landing cell for the ball the sling forwarded this touch to. This must
		// happen before logic.currentBall is cleared on the next line.
		if (targetCell != null)
		{
			logic.fieldController.field.cells[targetCell[0], targetCell[1]].ball = logic.currentBall;
		}

		// With currentBall cleared, the sling stops forwarding touches to this ball while it
		// flies.
		logic.currentBall = null;

		StopDragBall();
		logic.soundPlayer.Play("shoot_new");
		// Started by name so that Stop can address it with StopCoroutine("MoveObject").
		StartCoroutine("MoveObject");
	}

	private void MoveBack()
	{
		cashedTransform.localPosition = logic.settings.ballPosition;

        if (logic.IsTutorialOn)
        {
			logic.tutorialHandler.OnDragEnd();
		}

		StopDragBall();
	}

	private void StopDragBall()
	{
		isDragging = false;
		movePosition = Vector3.zero;
		HideDottedLine();
	    logic.slingRope.SetRopes();
		logic.slingHandle.localPosition = logic.settings.ballPosition + logic.settings.slingHandleOffset;
	}

	private void CalculateTargetPoints(Vector3 startPoint)
	{
		// The ball flies from its pulled position toward the aim point. Only the direction and
		// slopes of this vector are used, not its length.
		var speedVector = logic.settings.aimPosition - startPoint;
		Verify(startPoint, speedVector);
	}

	private void CalculateTempSide(Vector3 startPoint, Vector3 speedVector, float sideX)
	{
		// Finds where the straight route reaches x = sideX. Example: start (0,-500), speed
		// (100,200) and sideX 288 give y = 288*200/100 - 500 = 76, which becomes a bounce point.
		var currentTargetY = (sideX - startPoint.x) * speedVector.y / speedVector.x + startPoint.y;
		var targetTempPoint = new Vector3(sideX, currentTargetY, startPoint.z);

		// Below -105 the route leaves past the side. The point is pushed out to twice sideX and no
		// cell is targeted, so Stop later pools the ball because its x lies beyond ±288.
		if (currentTargetY < -105f)
		{
			sideX *= 2;
			currentTargetY = (sideX - startPoint.x) * speedVector.y / speedVector.x + startPoint.y;

			var newTargetTempPoint = new Vector3(sideX, currentTargetY, startPoint.z);
			moveCounter = 0;
			targetPoints.Add(newTargetTempPoint);
			DrawDottedLine(startPoint, newTargetTempPoint);
			targetCell = null;
		}
		else
		{
			targetPoints.Add(targetTempPoint);
			DrawDottedLine(startPoint, targetTempPoint);
			// Mirrors x for the reflection, then continues the prediction from the bounce point.
			speedVector = new Vector3(-speedVector.x, speedVector.y, speedVector.z);
			wallCollisionCount++;
			Verify(targetTempPoint, speedVector);
		}
	}

	private void Verify(Vector3 start, Vector3 speed)
	{
		// Casts three parallel rays, one from the start and one from each point half a cell to its
		// left and right. This tests the ball's 72-unit width, not only its centre.
		float cellSize = 72f;
		var renders = logic.fieldController.field.allCells;
		var startDot1 = new Vector3(start.x - cellSize / 2, start.y, start.z);
		var startDot2 = new Vector3(start.x + cellSize / 2, start.y, start.z);

		var ray1 = new Ray(start, speed);
		var ray2 = new Ray(startDot1, speed);
		var ray3 = new Ray(startDot2, speed);

		// Walks allCells backwards and collects occupied cells whose 72-unit box is crossed by any
		// ray. The first hit fixes the row, and the first hit from another row ends the loop.
		for (int i = renders.Count; i > 0; i--)
		{
			var bounds = new Bounds(renders[i - 1].position, Vector3.one * cellSize);
			if (renders[i - 1].ball)
			{
				if (bounds.IntersectRay(ray1) || bounds.IntersectRay(ray2) || bounds.IntersectRay(ray3))
				{
					if (lastCells.Count == 0 || renders[i - 1].row == lastCells[0].row)
					{
						lastCells.Add(renders[i - 1]);
					}
					else
					{
						break;
					}
				}
			}
		}

		if (lastCells.Count > 0)
			CalculateTempTarget(start, speed);
		else
			CalculateEmptyTarget(start, speed);

		// Cleared here so the next Verify, including the recursive one after a bounce, starts with
		// an empty list.
		lastCells.Clear();
	}

	private void CalculateTempTarget(Vector3 start, Vector3 speed)
	{
		GetLastCell(start, speed);
		Neighbours(start, speed);
	}

	private void CalculateEmptyTarget(Vector3 start, Vector3 speed)
	{
		// Finds the x where the route reaches the y of cells[0,0]. Beyond ±288 the route meets a
		// side first, so a bounce is computed instead.
		var targetY = logic.fieldController.field.cells[0, 0].position.y;
		var targetX = (targetY - start.y) * speed.x / speed.y + start.x;

		if (targetX > 288)
		{
			CalculateTempSide(start, speed, 288); 
		}
		else if (targetX < -288)
		{
			CalculateTempSide(start, speed, -288);
		}
		else
		{
			CalculateTempTop(start, targetX);
		}
	}

	private void CalculateTempTop(Vector3 start, float targetX)
	{
		// Takes the first cell in allCells order that is not left of targetX, or that is last in
		// its row. If its centre lies more than 36 right of targetX, the cell to its left is
		// chosen instead. Example: with cells at x -36 and 36 and targetX -10, the first cell is
		// skipped and the second is 46 away, so col-1 wins.
		foreach (var cell in logic.fieldController.field.allCells)
		{
			if (cell.position.x < targetX && cell.col + 1 < cell.row.colsNumber)
			{
				continue;
			}
			
			if (cell.position.x - targetX > 36f && cell.col > 0)
			{
				var targetCell = logic.fieldController.field.cells[cell.row.number, cell.col - 1];
				targetPoints.Add(targetCell.position);
				this.targetCell = new[] { targetCell.row.number, targetCell.col };
				DrawDottedLine(start, targetCell.position);
			}
			else
			{
				var targetCell = cell;
				targetPoints.Add(targetCell.position);
				this.targetCell = new[] { targetCell.row.number, targetCell.col };
				DrawDottedLine(start, targetCell.position);
			}
			break;
		}
	}

	private void GetLastCell(Vector3 start, Vector3 speed)
	{
		// Stores the hit cell nearest to start in lastCell. A single hit is taken as it is.
		var count = lastCells.Count;
		if (count == 0)
		{
			return;
		}
		lastCell = lastCells[0];

		if (count == 1)
		{
			return;
		}

		var tempDistance = Vector3.Distance(lastCells[0].position, start);
		for (int i = 1; i < count; i++)
		{
			var distance = Vector3.Distance(lastCells[i].position, start);
			if (distance < tempDistance)
			{
				tempDistance = distance;
				lastCell = lastCells[i];
			}
		}
	}

	private void Neighbours(Vector3 start, Vector3 speed)
	{
		var preLastCells = new List<BubbleNumberCell>();
		if (lastCell == null)
		{
			return;
		}

		// Collects the empty neighbours of lastCell that the same three rays cross. With no
		// candidate, the route and targetCell are left unchanged.
		for (int i = lastCell.neighbours.Count; i > 0; i--)		//if neighbour is empty
		{
			if (lastCell.neighbours[i - 1].isEmpty)
			{
				var cellSize = 72f;
				var bounds = new Bounds(lastCell.neighbours[i - 1].position, Vector3.one * 72f);
				var startDot1 = new Vector3(start.x - cellSize / 2, start.y, start.z);
				var startDot2 = new Vector3(start.x + cellSize / 2, start.y, start.z);
				var ray1 = new Ray(start, speed);
				var ray2 = new Ray(startDot1, speed);
				var ray3 = new Ray(startDot2, speed);
				if (bounds.IntersectRay(ray1) || bounds.IntersectRay(ray2) || bounds.IntersectRay(ray3))
				{
					preLastCells.Add(lastCell.neighbours[i - 1]);
				}
			}
		}

		var nearestCell = GetPreLastCell(preLastCells, start, speed);
		preLastCells.Clear();
		if (nearestCell != null)
		{
			targetPoints.Add(nearestCell.position);
			targetCell = new[] { nearestCell.row.number, nearestCell.col };
			DrawDottedLine(start, nearestCell.position);
		}
	}

	//get nearest to target cell
	private BubbleNumberCell GetPreLastCell(List<BubbleNumberCell> preLastCells, Vector3 start, Vector3 speed)
	{
		var cnt = preLastCells.Count;
		if (cnt == 0)
		{
			return null;
		}
		if (cnt == 1)
		{
			return preLastCells[0];
		}

		// Prefers candidates no farther from start than lastCell. If none qualify, all candidates
		// stay in play.
		var filteredCells = new List<BubbleNumberCell>();

		for (var i = 0; i < preLastCells.Count; i++)
		{
			if (Vector3.Distance(preLastCells[i].position, start) <= Vector3.Distance(lastCell.position, start))
			{
				filteredCells.Add(preLastCells[i]);
			}
		}
		
		if(filteredCells.Count == 0)
			filteredCells.AddRange(preLastCells);

		// Picks the candidate whose centre lies closest to where the route crosses that
		// candidate's y. Example: if the route crosses at x 10, a cell at x 0 scores 10 and one at
		// x 72 scores 62, so the first wins.
		var tempDistance = Vector3.Distance(filteredCells[0].position, GetNearPoint(filteredCells[0], start, speed));
		var cell = filteredCells[0];
		for (int i = 1; i < filteredCells.Count; i++)
		{
			var dist = Vector3.Distance(filteredCells[i].position, GetNearPoint(filteredCells[i], start, speed));
			if (dist < tempDistance)
			{
				tempDistance = dist;
				cell = filteredCells[i];
			}
		}

		return cell;
	}

	private Vector3 GetNearPoint(BubbleNumberCell currentCell, Vector3 start, Vector3 speed)
	{
		var currentY = currentCell.position.y;
		// Uses the same line formula as CalculateEmptyTarget, evaluated at the cell's y.
		var currentX = (currentY - start.y) * speed.x / speed.y + start.x;
		return new Vector3(currentX, currentY, currentCell.position.z);
	}

	private void DrawDottedLine(Vector3 startPoint, Vector3 currentTargetPoint)
	{
		dottedLine.DrawDots(startPoint, currentTargetPoint);
		PaintDottedLine();
	}

	private void HideDottedLine()
	{
		dottedLine.HideDots();
	}

	private void PaintDottedLine()
	{
		dottedLine.FadeDots();
	}

	private IEnumerator MoveObject()
	{
		Vector3 startPoint = cashedTransform.localPosition;
		Vector3 currentPosition = startPoint;
		Vector3 targetPoint = targetPoints[moveCounter];
		
		// Each leg moves at 1500 units per second, so a 300-unit leg takes 0.2 s. accumulatedTime
		// grows only while the game is unpaused, which freezes the ball mid-leg during a pause.
		var distance = Vector3.Distance(startPoint, targetPoint);
		var moveTime = distance / 1500f;
		while (accumulatedTime < moveTime)
		{
			if (!logic.Paused)
			{
				currentPosition = Vector3.Lerp(startPoint, targetPoint, accumulatedTime / moveTime);
				cashedTransform.localPosition = currentPosition;
				accumulatedTime += Time.deltaTime;
			}
			yield return null;
		}

		// The loop may exit just short of targetPoint. Stop snaps only the final leg; a following
		// leg starts from wherever this one ended.
		Stop();
	}

	private void Stop()
	{
		accumulatedTime = 0;
		if (moveCounter == targetPoints.Count - 1)
		{
			StopCoroutine("MoveObject");
			wallCollisionCount = 0;
			moveCounter = 0;
			cashedTransform.localPosition = targetPoints[targetPoints.Count - 1];
			// A route ending beyond ±288 is a side exit built by CalculateTempSide, so the ball
			// returns to the pool.
			if (cashedTransform.localPosition.x > 288f || cashedTransform.localPosition.x < -288f)
			{
				logic.ballPool.PoolObject(this);
			}
			if (targetCell != null)
			{
				logic.fieldController.field.VerifyTargetCell(targetCell[0], targetCell[1]);
				targetCell = null;
			}
			else
			{
				logic.fieldController.ChargeBall();
				if (logic.IsTutorialOn)
				{
					logic.tutorialHandler.OnDragEnd();
				}		
			}
		}
		else
		{
			// Each intermediate route point is a wall bounce, so reaching one plays the wall sound
			// while bounces remain counted.
			moveCounter++;
			if (wallCollisionCount > 0)
			{
				wallCollisionCount--;
                logic.soundPlayer.Play("wall_boom");
			}

			StartCoroutine("MoveObject");
		}
	}

	public void SetState(string state)
	{
		StartCoroutine("BallFall", state);
	}

	private IEnumerator BallFall(string state)
	{
		// Builds the label from the bonus name, or from "BubbleUp" plus the color name, followed
		// by the state. It waits for that animation to finish, then pools the ball under its
		// color.
		string currentLabel;
		if (isBonus)
		{
			var bonusName = logic.settings.bonusBalls[bonusIndex];
			currentLabel = bonusName + " " + state;
		}
		else
		{
			var colorName = logic.settings.colors[color];
			currentLabel = "BubbleUp " + colorName + " " + state;
		}
		yield return StartCoroutine(Animation.PlayWithWait(currentLabel));
		logic.ballPool.PoolObject(this);
	}

	public void SetDefaultState(int index)
	{
		cashedTransform.localPosition = logic.settings.ballPosition;
		gameObject.SetActive(true);
		bonusIndex = index;
		if (isBonus)
		{
			var currentPlugLabel = logic.settings.bonusBalls[bonusIndex];
			var labelName = currentPlugLabel + " " + "idle";
			Animation.Play(labelName);
			Animation.IsLooped = true;
			Animation.IsPlaying = true;
		}
		else
		{
			entity.SetState("default", WrapMode.Loop, false, true, true);
		}
	}

	/// <summary>
	/// Each call adds one to the field controller's pending count and hooks the next animation end.
	/// PerformBallBang unhooks itself, so AfterBallBang fires once per subscription.
	/// </summary>
	public void SubscribeForEvent()
	{
		logic.fieldController.AddBallEvent(this);
		Animation.OnPlayEnd += PerformBallBang;
	}

	void PerformBallBang(AnimationPlayer animation)
	{
		animation.OnPlayEnd -= PerformBallBang;
		if (AfterBallBang != null)
			AfterBallBang(this);
	}
}

/*
 * Scrolls a lane of platform blocks as an endless conveyor. InitPlatformMovement lays the blocks
 * end to end from a first position, and the coroutine started by StartMovement moves each one
 * every frame toward a fixed edge of the movement zone. A block that reaches that edge is taken
 * out of the list, placed behind whichever block is now last, given fresh move points and a random
 * segment animation, and appended again. The list therefore stays ordered from front to back along
 * the direction of travel. GetStartPoint reads its last entry, so it needs at least one block
 * already present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformMovementComponent : BaseComponent
{
	public MovementType type;
	public Rect movementZone;
	public MovementSettings settings;

	private bool isMoving; // Запущено ли движение блоков
	private Coroutine moveCoroutine;
	private bool moveOnce; // В однократном режиме мы не ставим блоки обратно
	private float speed; // Скорость платформы
	private int segmentIndexCount;

	private List<PlatformBlock> blocks = new List<PlatformBlock>(); // Список блоков нашей платформы

	#region Setters
	/// <summary>
	/// When true, a block that finishes is not repositioned. It is left where it stopped and still
	/// gets new move points from that spot.
	/// </summary>
	public bool MoveOnce
	{
		get { return moveOnce; }
		set { moveOnce = value; }
	}
	#endregion
	/// <summary>
	/// Prefers the SwfWrapper content rectangle and falls back to the SpriteRenderer bounds, so the
	/// GameObject must carry one of the two.
	/// </summary>
	private float GetWidth(GameObject go)
	{
		if (go.GetComponent<SwfWrapper>() != null)
		{
			return go.GetComponent<SwfWrapper>().ContentRect.width;
		}
		return go.GetComponent<SpriteRenderer>().bounds.size.x;
	}

	/// <summary>
	/// Uses the same SwfWrapper-then-SpriteRenderer order as GetWidth.
	/// </summary>
	private float GetHeight(GameObject go)
	{
		if (go.GetComponent<SwfWrapper>() != null)
		{
			return go.GetComponent<SwfWrapper>().ContentRect.height;
		}
		return go.GetComponent<SpriteRenderer>().bounds.size.y;
	}

	/// <summary>
	/// Each block is positioned before it is added, so GetStartPoint for block i sees block i-1 as
	/// the last entry. The first block has no predecessor, which is why it takes firstPos instead.
	/// </summary>
	public void InitPlatformMovement(List<GameObject> gameObjs, MovementSettings setts, Vector3 firstPos, int segmIndexCount)
	{
		settings = setts;
		type = settings.movementType;
		movementZone = settings.movementZone.frame;
		segmentIndexCount = segmIndexCount;

		for (int i = 0; i < gameObjs.Count; i++)
		{
			GameObject go = gameObjs[i];
			PlatformBlock platformBlock = GenerateBlock(go);
			if (i == 0) // Первый блок мы ставим вручную
			{
				platformBlock.cashedTransform.localPosition = firstPos;
			}
			else // Все остальные попозиционируем
			{
				Vector3 startPos = GetStartPoint(platformBlock);
				platformBlock.cashedTransform.localPosition = startPos;
			}
			SetMovementPoints(platformBlock);
			blocks.Add(platformBlock);
		}
		// Blocks were given the previous speed inside SetMovementPoints, so the configured minimum
		// is pushed to all of them here.
		SetSpeed(settings.minSpeed);
	}

	/// <summary>
	/// The stored value is also handed to blocks recycled later, through SetMovementPoints.
	/// </summary>
	public void SetSpeed(float nSpeed)
	{
		speed = nSpeed;
		for (int i = 0; i < blocks.Count; i++)
		{
			blocks[i].SetSpeed(speed);
		}
	}

	private void PlaceAfterLast(PlatformBlock block)
	{
		if (moveOnce) { return; } // В однократном режиме мы не ставим блоки обратно
		var position = GetStartPoint(block);
		block.cashedTransform.localPosition = position;
	}

	// Стартоываю позицию блока мы берем с учетом последнего блока платформы
	private Vector3 GetStartPoint(PlatformBlock block)
	{
		PlatformBlock lastBlock = blocks[blocks.Count - 1];
		Vector3 lastBlockPos = lastBlock.cashedTransform.localPosition;
		switch (type)
		{
			case MovementType.VerticalFromBottomToTopMovement:
				return new Vector3(lastBlockPos.x, lastBlockPos.y + lastBlock.height / 2 + block.height / 2, lastBlockPos.z);

			case MovementType.VerticalFromTopToBottomMovement:
				return new Vector3(lastBlockPos.x, lastBlockPos.y - lastBlock.height / 2 - block.height / 2, lastBlockPos.z);

			case MovementType.HorizontalFromLeftToRightMovement:
				// With both blocks 200 wide and the last block at x=100, moving right to left
				// gives 100 + 100 + 0.95*100 = 295. The new block therefore overlaps the last one
				// by 5 units, while the vertical cases meet edge to edge.
				return new Vector3(lastBlockPos.x - lastBlock.width / 2 - 0.95f * block.width / 2, lastBlockPos.y, lastBlockPos.z);

			case MovementType.HorizontalFromRightToLeftMovement:
				return new Vector3(lastBlockPos.x + lastBlock.width / 2 + 0.95f * block.width / 2, lastBlockPos.y, lastBlockPos.z);
		}
		// A movement type not handled above places the block at the origin.
		return new Vector3(0, 0);
	}

	// Конечная позиция не зависит от блоков, передвигаемых по платформе
	private Vector3 GetEndPoint(PlatformBlock block)
	{
		var oldPosition = block.cashedTransform.localPosition;
		// Only the coordinate along the travel axis changes, so a block slides in a straight line
		// until it reaches the zone edge.
		switch (type)
		{
			case MovementType.VerticalFromBottomToTopMovement:
				return new Vector3(oldPosition.x, movementZone.y + movementZone.height, oldPosition.z);

			case MovementType.VerticalFromTopToBottomMovement:
				return new Vector3(oldPosition.x, movementZone.y, oldPosition.z);

			case MovementType.HorizontalFromLeftToRightMovement:
				return new Vector3(movementZone.x + movementZone.width, oldPosition.y, oldPosition.z);

			case MovementType.HorizontalFromRightToLeftMovement:
				return new Vector3(movementZone.x, oldPosition.y, oldPosition.z);
		}
		return new Vector3(0, 0);
	}

	private PlatformBlock GenerateBlock(GameObject go)
	{
		PlatformBlock block = new PlatformBlock();
		block.isEmpty = false;
		block.SetGameObject(go);
		block.height = GetHeight(go);
		block.width = GetWidth(go);

		return block;
	}

	// Установка конечных и стартовых точек дивжения для блока
	private void SetMovementPoints(PlatformBlock platformBlock)
	{
		// The start is wherever the block stands now, so after PlaceAfterLast the block begins
		// behind the last one.
		Vector3 startPoint = platformBlock.cashedTransform.localPosition;
		Vector3 endPoint = GetEndPoint(platformBlock);

		platformBlock.SetMovePoints(startPoint, endPoint);
		platformBlock.SetSpeed(speed);
	}
	private IEnumerator MoveBlocks()
	{
		while (isMoving) // Пока платформа двигается мы перемещаем блоки по ней
		{
			// If several blocks finish in the same frame, only the highest index is recycled in
			// that frame.
			int done = -1; // Если блок дошел до конца движения мы кладем его в конец нашего списка 

			for (int i = 0; i < blocks.Count; i++)
			{
				PlatformBlock block = blocks[i];
				if (block != null && block.Move())
				{
					done = i;
				}
			}
			if (done != -1) // Если есть такой блок
			{
				PlatformBlock blck = blocks[done];
				// The block is removed first so that PlaceAfterLast measures against a different
				// block, not itself.
				blocks.RemoveAt(done);

				PlaceAfterLast(blck); // Ставим его заново
				SetMovementPoints(blck); // Продиктуем ему новые точки движения

				// Random.value*10 truncates to 0 to 10. Modulo segmentIndexCount keeps it in
				// range, for example 7 % 4 = 3 gives "segments_3". segmentIndexCount must be
				// positive.
				int segmentIndex = (int)(Random.value * 10) % segmentIndexCount;
				blck.customEntity.SetState("segments_" + segmentIndex, WrapMode.Loop, false, true, true);

				blocks.Add(blck); // И добавляем его в конец списка
			}

			yield return null;
		}
	}

	public void StartMovement()
	{
		// The guard keeps a second MoveBlocks coroutine from running alongside the first.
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
}

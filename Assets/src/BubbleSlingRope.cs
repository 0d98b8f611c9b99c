/*
 * Stretches two rubber strips between the ball and the aim point. The constructor creates the
 * strips and then lays them out, and each SetRopes call rebuilds both segments from the current
 * ball position (or the default ball position when no ball exists) before moving, scaling and
 * rotating the strips.
 */
using UnityEngine;
public class BubbleSlingRope
{
	private BubbleRopeLine leftLine;
	private BubbleRopeLine rightLine;
	private Transform leftRope;
	private Transform rightRope;
	/// <summary>
	/// The first segment lengths are recorded once as rest lengths, and every later scale is
	/// measured against them.
	/// </summary>
	private bool inited;
	private float leftDistance;
	private float rightDistance;
	private BubbleNumberLogic logic;

	public BubbleSlingRope(BubbleNumberLogic logic)
	{
		this.logic = logic;
		CreateRopes();
		SetRopes();
	}

	public void SetRopes()
	{
		CreateRopeLines();
		SetDotsPositions();
	}

	private void CreateRopeLines()
	{
		Vector3 startPoint = logic.settings.ballPosition;
		if (logic.currentBall != null)
			startPoint = logic.currentBall.cashedTransform.localPosition;
		Vector3 endPoint = logic.settings.aimPosition;
		float ballOffset = BubbleNumberSettings.BALL_OFFSET;
		// The rope ends sit half a ball offset (36) to each side of the ball and are lowered by
		// slingRopePosition.y (-20); the far ends sit a full offset (72) to each side of the aim
		// point.
		var leftEnd = new Vector3(startPoint.x - ballOffset/2, startPoint.y + logic.settings.slingRopePosition.y, logic.settings.slingRopePosition.z);
		var rightEnd = new Vector3(startPoint.x + ballOffset/2, startPoint.y + logic.settings.slingRopePosition.y, logic.settings.slingRopePosition.z);
		var leftStart = new Vector3(endPoint.x - ballOffset, endPoint.y, endPoint.z);
		var rightStart = new Vector3(endPoint.x + ballOffset, endPoint.y, endPoint.z);
		leftLine = new BubbleRopeLine(leftEnd, leftStart);
		rightLine = new BubbleRopeLine(rightEnd, rightStart);

		if (!inited)
		{
			inited = true;
			leftDistance = Vector3.Distance(leftEnd, leftStart);
			rightDistance = Vector3.Distance(rightEnd, rightStart);
		}
	}

	private void CreateRopes()
	{
		leftRope = logic.CreateSlingRuber();
		rightRope = logic.CreateSlingRuber();
		rightRope.localScale = new Vector3(-1f, 1f, 1f);
		leftRope.parent = logic.slingObject;
		rightRope.parent = logic.slingObject;
	}

	private void SetDotsPositions()
	{
		float currentLeftDist = leftLine.GetDistance();
		float currentRightDist = rightLine.GetDistance();
		// At rest length the factor is 0.9; a segment stretched to twice its rest length gets 1.8.
		float leftScaleFactor = currentLeftDist / leftDistance * 0.9f;
		float rightScaleFactor = currentRightDist / rightDistance * 0.9f;
		leftRope.localPosition = leftLine.GetPoint();
		rightRope.localPosition = rightLine.GetPoint();
		leftRope.localScale = new Vector3(1f * leftScaleFactor, 1f, 1f);
		// The right strip stays mirrored by its negative x scale and uses the unflipped angle, so
		// the two strips face each other.
		rightRope.localScale = new Vector3(-1f * rightScaleFactor, 1f, 1f);
		leftRope.localRotation = Quaternion.Euler(0, 0, leftLine.GetRotationDeg());
		rightRope.localRotation = Quaternion.Euler(0, 0, rightLine.GetRotationDeg(true));
	}
}

/*
 * Places a looping connector sprite between two points and turns it to face along the line joining
 * them. It mirrors the transform's local position and Euler angles in fields, so the getters
 * return the cached values.
 */
using UnityEngine;

public class Match3GUIConnector
{
	public Match3GUIConnector(CustomEntityComponent cEntity, string state)
	{
		this.entity = cEntity;
		this.go = this.entity.gameObject;
		this.cashedTransform = this.go.transform;
		this.entity.SetState(state, WrapMode.Loop, true, true, true);
		// The cache is filled from the transform after the looping state is set, starting at a
		// random frame.
		this.position = this.cashedTransform.localPosition;
		this.angle = this.cashedTransform.eulerAngles;
	}

	public void SetPosition(Vector3 pos)
	{
		this.position = pos;
		this.cashedTransform.localPosition = pos;
	}

	public Vector3 GetPosition()
	{
		return this.position;
	}

	public void SetRotation(float angle)
	{
		this.cashedTransform.rotation = Quaternion.Euler(0f, 0f, angle);
		// The angles are read back from the transform, so the cache holds Unity's normalised Euler
		// values rather than the raw argument.
		this.angle = this.cashedTransform.eulerAngles;
	}

	public Vector3 GetRotation()
	{
		return this.angle;
	}

	/// <summary>
	/// Lerp at 0.5 is the midpoint: points (0,0) and (2,2) put the connector at (1,1).
	/// </summary>
	public void PlaceInTheMiddle(Vector3 pos1, Vector3 pos2)
	{
		Vector3 pos3 = Vector3.Lerp(pos1, pos2, 0.5f);
		this.SetPosition(pos3);
		// Converts the direction from pos1 to pos2 into degrees, then adds 90 so the sprite lies
		// along the line. For (0,0) to (1,0): atan2 is 0, giving 90. For (0,0) to (-1,-1): atan2
		// gives -135, plus 90 is -45, and wrapping gives 315.
		float rotationAngle = Mathf.Atan2(pos2.y - pos1.y, pos2.x - pos1.x) * 180f / Mathf.PI;
		rotationAngle += 90f;
		if (rotationAngle < 0f)
		{
			rotationAngle += 360f;
		}
		this.SetRotation(rotationAngle);
	}

	public void SetActive(bool flag)
	{
		this.go.SetActive(flag);
	}

	private Transform cashedTransform;

	private CustomEntityComponent entity;

	private GameObject go;

	private Vector3 position;

	private Vector3 angle;
}

/*
 * Holds two fixed and two movable obstacle container transforms, their id labels, and their
 * scenario.
 */
using UnityEngine;

public class BikeObstaclesContainer
{
	public Transform staticContainerOne;
	public Transform staticContainerTwo;
	public TextMesh staticContainerOneIdText;
	public TextMesh staticContainerTwoIdText;
	public Transform moveableContainerOne;
	public Transform moveableContainerTwo;
	public ScenariosObject scenario;
}

/*
 * Holds one road object's entity, animation player, collider and its size, renderer, and whether
 * it has been passed.
 */
using Braredex.SWF;
using UnityEngine;

public class BikeRoadObject
{
	public CustomEntityComponent customEntity;
	public AnimationPlayer animatinPlayer;
	public BoxCollider2D collider;
	public GameObject gameObject;
	public Vector2 colliderSize;
	public MeshRenderer meshRenderer;
	public bool passedBy;
}

/*
 * Wraps one gem's visual entity: it holds the gem's id, its logic gem, its state names and its
 * texture, and forwards state, text, opacity and texture changes to the custom entity. Position is
 * kept in a field and written to the cached transform. Move advances the gem in a straight line
 * from StartMovePosition to FinishMovePosition over settings.gemFallDownTime.
 */
using System.Collections.Generic;
using UnityEngine;

public class MRGUIGem {

	private int id;
	MRSettings settings;
	public MRLogicGem gemLogic;
	Vector3 position;
	Vector3 scale;
	public Transform transform;
	public CustomEntityComponent customEntity;
	public GameObject go;
	public Transform cashedTransform;
	public string color;
	public bool pooled;

	public bool NeedsMove { get; set; }
	public int GemType { get; set; }
	public Vector3 StartMovePosition { get; set; }
	public Vector3 FinishMovePosition { get; set; }

	public List<string> states;
	TextureFile textureFile;

	public MRGUIGem()
	{
		NeedsMove = false;
		// Settings come from the game manager singleton, so a gem can only be built once
		// MRGameManager.Instance is set.
		settings = MRGameManager.Instance.settings;
	}

	public int GetId()
	{
		return id;
	}
	public void SetId(int newId)
	{
		id = newId;
	}
	public void SetOpacity(float value)
	{
		customEntity.wrapper.swfAnimation.Opacity = value;
	}

	public void SetCustomEntity(CustomEntityComponent entity)
	{
		customEntity = entity;
		go = customEntity.gameObject;
		// SetPosition and SetScale write through this cached transform, so SetCustomEntity must be
		// called first.
		cashedTransform = go.transform;
	}
	public void SetTextureFile(TextureFile textFile)
	{
		textureFile = textFile;
		SetTextTextureFile();
	}
	void SetTextTextureFile()
	{
		// The texture is applied only when both it and the entity are set; otherwise it is kept
		// but not shown.
		if (textureFile != null && customEntity != null)
			customEntity.wrapper.swfAnimation.CustomTextureBack = textureFile.texture2D;
	}
	public void SetState(string stateName, WrapMode mode, bool isPlayFromRandomFrame, bool playSound = true)
	{
		customEntity.SetState(stateName, mode, isPlayFromRandomFrame, playSound);
	}
	public void SetText(string text)
	{
		customEntity.wrapper.SetText(text);
	}
	public float GetCurrentLabelDuration()
	{
		return customEntity.GetCurrentLabelDuration();
	}
	public void SetPosition(Vector3 pos)
	{
		position = pos;
		cashedTransform.localPosition = position;
	}
	public void SetScale(Vector3 scale)
	{
		this.scale = scale;
		cashedTransform.localScale = scale;
	}
	public Vector3 GetScale()
	{
		return scale;
	}
	public Vector3 GetPosition()
	{
		// Returns the value last given to SetPosition, not a value read back from the transform.
		return position;
	}
	public void Move()
	{
		if (NeedsMove)
		{
			var dist = Vector3.Distance(StartMovePosition, FinishMovePosition);
			var speedUnit = dist / settings.gemFallDownTime;
			// Progress is the distance already covered from the start plus this frame's step; e.g.
			// a 2-unit move with gemFallDownTime 0.5 goes 4 units per second, so a 0.1 s frame
			// adds 0.4 units and 0.2 to the fraction.
			var progress = Vector3.Distance(StartMovePosition, GetPosition()) + Time.deltaTime *speedUnit;
			// A zero-length move counts as complete at once.
			var diff = dist > 0 ? progress / dist : 1;
			if (diff >= 1)
			{
				diff = 1;
				NeedsMove = false;
			}
			var newPos = Vector3.Lerp(StartMovePosition, FinishMovePosition, diff);
			SetPosition(newPos);
		}
	}
}

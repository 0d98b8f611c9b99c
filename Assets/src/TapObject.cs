/*
 * An interactive object with separate actions for right and wrong taps.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TapObject : InteractiveObject
{
	public TapActionType onRightTapAction;
	public TapActionType onWrongTapAction;
	public string startZoneId = string.Empty;
	public bool tapEnabled;
	public bool actionOnTouchBegin;

	/// <summary>
	/// The media lists are new lists holding the same items, while the other fields are assigned
	/// directly. A field added to the class must also be copied here, or copies lose it.
	/// </summary>
	public override InteractiveObject Copy()
	{
		TapObject tapObject = new TapObject();
		tapObject.id = id;
		tapObject.name = name;
		tapObject.tag = tag;
		tapObject.animations = new List<MediaObject>(animations);
		tapObject.sounds = new List<MediaObject>(sounds);
		tapObject.particles = new List<MediaObject>(particles);
		tapObject.movementSettings = movementSettings;
		tapObject.onRightTapAction = onRightTapAction;
		tapObject.onWrongTapAction = onWrongTapAction;
		tapObject.startZoneId = startZoneId;
		tapObject.tapEnabled = tapEnabled;
		tapObject.actionOnTouchBegin = actionOnTouchBegin;
		return tapObject;
	}
}

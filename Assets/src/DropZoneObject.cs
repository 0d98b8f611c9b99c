/*
 * A drop zone interactive object. Copy makes new lists for the media collections and droptags, but
 * assigns zone and movementSettings as they are.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class DropZoneObject: InteractiveObject
{
	public Zone zone;
	public List<string> droptags = new List<string>();

	public override InteractiveObject Copy()
	{
		DropZoneObject dropZone = new DropZoneObject {
			id = id,
			name = name,
			tag = tag,
			animations = new List<MediaObject> (animations),
			sounds = new List<MediaObject> (sounds),
			particles = new List<MediaObject> (particles),
			movementSettings = movementSettings,
			zone = zone,
			droptags = new List<string> (droptags)
		};
		return dropZone;
	}
}

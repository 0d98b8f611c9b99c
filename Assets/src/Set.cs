/*
 * Serializable interactive-object definitions grouped into a set of drag objects, drop zones, tap
 * objects and generic interactive objects. Copy builds a new object with the same scalar fields
 * and new lists for animations, sounds and particles, whose MediaObject entries stay shared.
 * DragObject overrides Copy to also carry its drop behavior, start zone and return mode.
 */
using System.Collections.Generic;

[System.Serializable]
public class Set
{
    /// <summary>
    /// Unlike the other lists, this one has no initializer, so it stays null unless assigned or
    /// deserialized.
    /// </summary>
    public List<DragObject> dragObjects;
    public List<DropZoneObject> dropZones = new List<DropZoneObject>();
    public List<TapObject> tapObjects = new List<TapObject>();
    public List<InteractiveObject> interactiveObjects = new List<InteractiveObject>();
}

[System.Serializable]
public class InteractiveObject
{
    public string id;
    public string name;
    public string tag;

    public List<MediaObject> animations;
    public List<MediaObject> sounds;
    public List<MediaObject> particles;
    public MovementSettings movementSettings;

    /// <summary>
    /// Throws if animations, sounds or particles is null, because the List copy constructor rejects
    /// null. movementSettings and the MediaObject entries are shared with the original, so editing
    /// them affects both copies.
    /// </summary>
    public virtual InteractiveObject Copy()
    {
        return new InteractiveObject()
        {
            id = id,
            name = name,
            tag = tag,
            animations = new List<MediaObject>(animations),
            sounds = new List<MediaObject>(sounds),
            particles = new List<MediaObject>(particles),
            movementSettings = movementSettings
        };
    }
}

[System.Serializable]
public class MediaObject
{
    public string triggerAction;
    public string resourceId;
    public string resourceLabel;

    /// <summary>
    /// Parameter order differs from field order: the label comes before the id.
    /// </summary>
    public MediaObject(string triggerAction, string resourceLabel, string resourceId)
    {
        this.triggerAction = triggerAction;
        this.resourceLabel = resourceLabel;
        this.resourceId = resourceId;
    }

    public MediaObject()
    { }
}

[System.Serializable]
public class DragObject : InteractiveObject
{
    public DropBehavior dropBehavior;
    public Zone startZone;
    /// <summary>
    /// Defaults to JumpToStart when not set.
    /// </summary>
    public ReturnMode returnMode = ReturnMode.JumpToStart;

    /// <summary>
    /// Does not call the base Copy, so any field added to InteractiveObject must also be copied
    /// here.
    /// </summary>
    public override InteractiveObject Copy()
    {
        return new DragObject()
        {
            id = id,
            name = name,
            tag = tag,
            animations = new List<MediaObject>(animations),
            sounds = new List<MediaObject>(sounds),
            particles = new List<MediaObject>(particles),
            movementSettings = movementSettings,
            returnMode = returnMode,
            dropBehavior = dropBehavior,
            startZone = startZone
        };
    }
}

[System.Serializable]
public class MovementSettings
{
    public MovementType movementType;
    public float minSpeed;
    public float maxSpeed;
    public Zone movementZone;
}

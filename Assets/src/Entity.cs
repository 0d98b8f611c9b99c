/*
 * A serializable entity record that answers the filter interface with its id, order and tags, and
 * with a number parsed from its value text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SuccessAlgoritmFilters;
using UnityEngine;


[System.Serializable]
public class Entity : IFilterEntity<string, string>
{
    public string id;
    public UnityEngine.Vector3 position;
    public InteractiveObject interactiveObject;
    public List<string> tags;
    public string value;
    public uint order;
    public string text;
    public string mediaId;
    public int maxObjects;
    public List<ScenariosObject> scenarios;

    public string EntityId
    {
        get { return id; }
    }

    public bool HasTag(string tag)
    {
        return tags.Contains(tag);
    }

    public bool HasTagsFromEntity(IFilterEntity<string, string> other)
    {
        return other != null && tags.Any(other.HasTag);
    }

    public uint Order
    {
        get { return order; }
    }

    public float Value
    {
        // Uses the invariant culture, so "1.5" reads as 1.5 whatever the device locale is. Null or
        // empty text gives 0.
        get { return string.IsNullOrEmpty(value) ? 0 : float.Parse(value, CultureInfo.InvariantCulture); }
    }

    public Entity Copy()
    {
        // A shallow copy: tags, scenarios and interactiveObject stay shared with the original.
        return (Entity) MemberwiseClone();
    }
}

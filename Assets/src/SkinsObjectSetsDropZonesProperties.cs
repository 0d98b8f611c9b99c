/*
 * Adds drop tags, a maximum object count kept as text, and a zone to movement properties.
 */
using System;
using System.Collections.Generic;

[Serializable] public class SkinsObjectSetsDropZonesProperties : MovementProperties
{
    public List<string> droptags = new List<string>();
    public string maxObjects  = string.Empty;
    public string zone  = string.Empty;
}

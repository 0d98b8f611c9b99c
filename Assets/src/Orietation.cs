/// <summary>
/// A screen orientation choice; Landscape is 0 and the default.
/// </summary>
public enum Orietation
{
    Landscape,
    Portrait,
    Auto
}

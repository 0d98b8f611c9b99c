/// <summary>
/// Three alignment modes, Center, Horizontal and Vertical, numbered from zero.
/// </summary>
public enum AlignMode
{
    Center,
    Horizontal,
    Vertical,
}

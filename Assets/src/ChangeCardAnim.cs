/// <summary>
/// Three colour variants, Yellow, Red and Green, numbered from zero.
/// </summary>
public enum ChangeCardAnim
{
    Yellow,
    Red,
    Green,
}

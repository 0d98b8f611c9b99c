/// <summary>
/// Shape kinds for runner items; Rectangle is 0 and the default.
/// </summary>
public enum RunnerItemFigure
{
    Rectangle,
    Circle,
    Triangle,
    Rhombus
}

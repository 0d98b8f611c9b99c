/// <summary>
/// Point of an object that is aligned to a drop zone. Center is 0, the default when no hotspot is
/// named; Lua passes the value as an int.
/// </summary>
public enum ObjectHotspot
{
	Center,
	Left,
	Right,
	Top,
	Bottom,
	LeftTop,
	LeftBottom,
	RightTop,
	RightBottom
}

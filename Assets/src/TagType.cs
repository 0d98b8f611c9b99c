/*
 * The SWF tag codes this player reads (the record header's upper 10 bits) and the interface all
 * parsed tags share.
 */
public enum TagType
{
	End = 0,
	ShowFrame = 1,
	DefineShape = 2,
	PlaceObject = 4,
	RemoveObject = 5,
	DefineBits = 6,
	DefineText = 11,
	DefineBitsLossless = 20,
	DefineBitsJPEG2 = 21,
	DefineShape2 = 22,
	PlaceObject2 = 26,
	RemoveObject2 = 28,
	DefineShape3 = 32,
	DefineText2 = 33,
	DefineBitsJPEG3 = 35,
	DefineBitsLossless2 = 36,
	DefineEditText = 37,
	DefineSprite = 39,
	FrameLabel = 43,
	PlaceObject3 = 70,
	DefineShape4 = 83
}

public interface ISwfTag
{
	TagType TagType { get; }
}

/*
 * A display-list placement: which character goes to which depth, with its matrix and colour
 * transform. This class reads the first version of the tag, which always carries a character and a
 * matrix and has a colour transform (without alpha) only if the tag has bytes left; PlaceObject2Tag
 * and PlaceObject3Tag read the flagged forms.
 */
using GARVILIO.Swf;

public class PlaceObjectTag : IControlTag
{
	public bool HasCharacter;
	public bool HasMatrix;
	public bool HasColorTransform;
	public bool HasMove;
	public ushort Depth;
	public ushort Character;
	public Braredex.SWF.Matrix Matrix;
	public ColorTransform ColorTransform;

	public PlaceObjectTag(){}

	public PlaceObjectTag(SwfReader r, uint curTagLen)
	{
		uint end = r.Position + curTagLen;
		Character = r.GetUI16();
		Depth = r.GetUI16();
		Matrix = new Braredex.SWF.Matrix(r);
		HasCharacter = true;
		HasMatrix = true;
		HasColorTransform = r.Position < end;
		if (HasColorTransform) ColorTransform = new ColorTransform(r, false);
	}

	public TagType TagType
	{
		get { return TagType.PlaceObject; }
	}
}

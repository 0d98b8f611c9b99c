/*
 * Parses a DefineShape4 tag here rather than in the base: id, shape and edge bounds, six skipped
 * bits, two stroke flags, styled shapes, then a byte realignment before GetValidShapes reads on.
 */
namespace GARVILIO.Swf
{
	public class DefineShape4Tag : DefineShapeTag
	{
		public Rect EdgeBounds;
		public bool UsesNonScalingStrokes;
		public bool UsesScalingStrokes;

		public DefineShape4Tag(SwfReader r)
		{
			ShapeId = r.GetUI16();
			ShapeBounds = new Rect(r);
			EdgeBounds = new Rect(r);
			r.SkipBits(6);
			UsesNonScalingStrokes = r.GetBit();
			UsesScalingStrokes = r.GetBit();
			Shapes = new ShapeWithStyle(r, ShapeType.DefineShape4);

			r.Align();

			ValidShapes = GetValidShapes(r);
		}

		#region Properties (1) 

		public new TagType TagType
		{
			get { return TagType.DefineShape4; }
		}

		#endregion Properties 
	}
}

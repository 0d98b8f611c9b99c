/*
 * A shape character. The player draws only shapes made of bitmap-filled rectangles: a style change
 * that selects a bitmap fill followed by straight edges around the rectangle. ValidShapes lists
 * those rectangles, each with the bitmap id, the bitmap matrix and the index of its style change
 * record in Shapes.ShapeRecords. The parameterless form serves DefineShape4Tag, which reads its own
 * fields.
 */
using System.Collections.Generic;
using GARVILIO;
using GARVILIO.Swf;

public class DefineShapeTag : ISwfTag
{
	/// <summary>
	/// Shape coordinates are in twips; one unit of the mesh is one pixel, 20 twips.
	/// </summary>
	public const float kMetersInTwip = 1f / 20f;

	public class ValidShape
	{
		public ushort bitmapID;
		public Braredex.SWF.Matrix bitmapMatrix;
		public int styleIndex;
	}

	public ushort ShapeId;
	public Rect ShapeBounds;
	public ShapeWithStyle Shapes;
	public List<ValidShape> ValidShapes;
	TagType tagType = TagType.DefineShape4;

	public DefineShapeTag(){}

	public DefineShapeTag(SwfReader r, ShapeType shapeType)
	{
		tagType = (TagType)shapeType;
		ShapeId = r.GetUI16();
		ShapeBounds = new Rect(r);
		Shapes = new ShapeWithStyle(r, shapeType);
		ValidShapes = GetValidShapes(r);
	}

	public TagType TagType
	{
		get { return tagType; }
	}

	/// <summary>
	/// A rectangle counts when the fill in force (fill 1, else fill 0) is a bitmap fill and the next
	/// three records are straight edges; the fourth edge closes it.
	/// </summary>
	protected List<ValidShape> GetValidShapes(SwfReader r)
	{
		List<ValidShape> result = new List<ValidShape>();
		List<IFillStyle> fills = Shapes.FillStyles;
		List<ShapeRecord> records = Shapes.ShapeRecords;
		uint fill0 = 0, fill1 = 0;
		for (int i = 0; i < records.Count; ++i)
		{
			StyleChangedRecord sr = records[i] as StyleChangedRecord;
			if (sr == null)
			{
				continue;
			}
			if (sr.NewFillStyles != null)
			{
				fills = sr.NewFillStyles;
				fill0 = fill1 = 0;
			}
			if (sr.HasFillStyle0) fill0 = sr.FillStyle0;
			if (sr.HasFillStyle1) fill1 = sr.FillStyle1;
			uint style = fill1 != 0 ? fill1 : fill0;
			BitmapFill fill = style > 0 && style <= fills.Count ? fills[(int)style - 1] as BitmapFill : null;
			if (fill != null && fill.CharacterId != 0xFFFF && i + 3 < records.Count
				&& records[i + 1] is StraightEdgeRecord && records[i + 2] is StraightEdgeRecord && records[i + 3] is StraightEdgeRecord)
			{
				result.Add(new ValidShape { bitmapID = (ushort)fill.CharacterId, bitmapMatrix = fill.Matrix, styleIndex = i });
			}
		}
		return result;
	}
}

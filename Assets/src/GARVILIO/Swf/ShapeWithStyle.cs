/*
 * Reads SHAPEWITHSTYLE: the fill and line style arrays, then the shape records up to the end
 * record. Only bitmap fills are kept as objects (other fills keep their slot as null, since style
 * indices count from 1 into the array); line styles and curves are read past. Straight edges and
 * style changes keep their coordinates in twips; a style change's move is absolute.
 */
using System.Collections.Generic;

namespace GARVILIO.Swf
{
	/// <summary>
	/// The shape tag versions, with their tag codes.
	/// </summary>
	public enum ShapeType
	{
		DefineShape = 2,
		DefineShape2 = 22,
		DefineShape3 = 32,
		DefineShape4 = 83
	}

	/// <summary>
	/// A curved edge is kept as a plain ShapeRecord so record indices stay in file order.
	/// </summary>
	public class ShapeRecord
	{
	}

	public class StyleChangedRecord : ShapeRecord
	{
		public int MoveDeltaX;
		public int MoveDeltaY;
		public bool HasFillStyle0;
		public bool HasFillStyle1;
		public uint FillStyle0;
		public uint FillStyle1;
		public List<IFillStyle> NewFillStyles;
	}

	public class StraightEdgeRecord : ShapeRecord
	{
		public int DeltaX;
		public int DeltaY;
	}

	public class ShapeWithStyle
	{
		public List<IFillStyle> FillStyles;
		public List<ShapeRecord> ShapeRecords = new List<ShapeRecord>();

		public ShapeWithStyle(SwfReader r, ShapeType shapeType)
		{
			FillStyles = ReadFillStyles(r, shapeType);
			ReadLineStyles(r, shapeType);
			int fillBits = (int)r.GetBits(4);
			int lineBits = (int)r.GetBits(4);
			while (true)
			{
				if (r.GetBit())
				{
					bool isStraight = r.GetBit();
					int bits = (int)r.GetBits(4) + 2;
					if (!isStraight)
					{
						r.SkipBits(4 * bits);
						ShapeRecords.Add(new ShapeRecord());
						continue;
					}
					StraightEdgeRecord edge = new StraightEdgeRecord();
					if (r.GetBit())
					{
						edge.DeltaX = r.GetSignedBits(bits);
						edge.DeltaY = r.GetSignedBits(bits);
					}
					else if (r.GetBit())
					{
						edge.DeltaY = r.GetSignedBits(bits);
					}
					else
					{
						edge.DeltaX = r.GetSignedBits(bits);
					}
					ShapeRecords.Add(edge);
					continue;
				}
				bool hasNewStyles = r.GetBit();
				bool hasLineStyle = r.GetBit();
				bool hasFill1 = r.GetBit();
				bool hasFill0 = r.GetBit();
				bool hasMove = r.GetBit();
				if (!hasNewStyles && !hasLineStyle && !hasFill1 && !hasFill0 && !hasMove)
				{
					break;
				}
				StyleChangedRecord style = new StyleChangedRecord();
				style.HasFillStyle0 = hasFill0;
				style.HasFillStyle1 = hasFill1;
				if (hasMove)
				{
					int bits = (int)r.GetBits(5);
					style.MoveDeltaX = r.GetSignedBits(bits);
					style.MoveDeltaY = r.GetSignedBits(bits);
				}
				if (hasFill0) style.FillStyle0 = r.GetBits(fillBits);
				if (hasFill1) style.FillStyle1 = r.GetBits(fillBits);
				if (hasLineStyle) r.SkipBits(lineBits);
				if (hasNewStyles)
				{
					style.NewFillStyles = ReadFillStyles(r, shapeType);
					ReadLineStyles(r, shapeType);
					fillBits = (int)r.GetBits(4);
					lineBits = (int)r.GetBits(4);
				}
				ShapeRecords.Add(style);
			}
		}

		static int ReadCount(SwfReader r, ShapeType shapeType)
		{
			int count = r.GetByte();
			return count == 0xFF && shapeType != ShapeType.DefineShape ? r.GetUI16() : count;
		}

		static void SkipColor(SwfReader r, ShapeType shapeType)
		{
			r.GetUI16();
			r.GetByte();
			if (shapeType >= ShapeType.DefineShape3) r.GetByte();
		}

		static List<IFillStyle> ReadFillStyles(SwfReader r, ShapeType shapeType)
		{
			int count = ReadCount(r, shapeType);
			List<IFillStyle> fills = new List<IFillStyle>(count);
			for (int i = 0; i < count; ++i)
			{
				fills.Add(ReadFillStyle(r, shapeType));
			}
			return fills;
		}

		static IFillStyle ReadFillStyle(SwfReader r, ShapeType shapeType)
		{
			FillType fillType = (FillType)r.GetByte();
			if (fillType >= FillType.RepeatingBitmap)
			{
				ushort bitmapId = r.GetUI16();
				return new BitmapFill(bitmapId, new Braredex.SWF.Matrix(r), fillType);
			}
			if (fillType == FillType.Solid)
			{
				SkipColor(r, shapeType);
				return null;
			}
			new Braredex.SWF.Matrix(r);
			int gradients = r.GetByte() & 0x0F;
			for (int i = 0; i < gradients; ++i)
			{
				r.GetByte();
				SkipColor(r, shapeType);
			}
			if (fillType == FillType.FocalRadialGradient) r.GetUI16();
			return null;
		}

		static void ReadLineStyles(SwfReader r, ShapeType shapeType)
		{
			int count = ReadCount(r, shapeType);
			for (int i = 0; i < count; ++i)
			{
				r.GetUI16();
				if (shapeType != ShapeType.DefineShape4)
				{
					SkipColor(r, shapeType);
					continue;
				}
				// LINESTYLE2: caps, join and flags in two bytes, a miter factor for join 2, then
				// a fill style or an RGBA colour.
				int flags = r.GetByte();
				r.GetByte();
				if ((flags >> 4 & 3) == 2) r.GetUI16();
				if ((flags & 8) != 0) ReadFillStyle(r, shapeType);
				else r.GetUI32();
			}
		}
	}
}

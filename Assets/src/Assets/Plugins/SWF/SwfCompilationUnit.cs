/*
 * Parses a whole SWF file (the reader has already inflated a "CWS" one): the header, then each tag
 * by its record header, handing the body to the tag's reader and carrying on after the tag's
 * length whatever the reader consumed. Sprites and unknown tags are skipped. With a coordinate
 * multiplier other than 1 every position (frame size, shape edges, matrix translations, text
 * bounds) is scaled, so the meshes come out scaled. A file that is not an SWF or ends inside a
 * tag is not valid.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARVILIO.Swf;
using Braredex.SWF;

namespace Assets.Plugins.SWF
{
	public class SwfHeader
	{
		public byte Version;
		public GARVILIO.Rect FrameSize;
		public float FrameRate;
		public int FrameCount;
	}

	public class SwfCompilationUnit
	{
		public bool IsValid;
		public SwfHeader Header;
		public List<ISwfTag> Tags = new List<ISwfTag>();
		public int MaxDepth;
		public int TextFieldsCount;
		public float CoordinateMult;

		public SwfCompilationUnit(SwfReader r, float coordinateMult)
		{
			CoordinateMult = coordinateMult;
			byte[] bytes = r.Bytes;
			// A buffer shorter than the 8-byte header or without the FWS signature leaves IsValid
			// false and Header null.
			if (bytes.Length < 8 || bytes[0] != 'F' || bytes[1] != 'W' || bytes[2] != 'S')
			{
				return;
			}
			try
			{
				r.Position = 3;
				Header = new SwfHeader();
				Header.Version = r.GetByte();
				// The file length field is skipped; the tag loop is bounded by the real byte count
				// instead.
				r.GetUI32();
				Header.FrameSize = new GARVILIO.Rect(r);
				// The frame rate is an 8.8 fixed-point value, so 0x1800 (6144) gives 24 frames per
				// second.
				Header.FrameRate = r.GetUI16() / 256f;
				Header.FrameCount = r.GetUI16();
				Header.FrameSize.XMin = (int)(Header.FrameSize.XMin * coordinateMult);
				Header.FrameSize.XMax = (int)(Header.FrameSize.XMax * coordinateMult);
				Header.FrameSize.YMin = (int)(Header.FrameSize.YMin * coordinateMult);
				Header.FrameSize.YMax = (int)(Header.FrameSize.YMax * coordinateMult);
				while (r.Position < bytes.Length)
				{
					// A tag's record header holds the code in its upper 10 bits and the length in
					// its lower 6; 0x0043 gives code 1 with length 3, and a length of 0x3F means a
					// 32-bit length follows.
					ushort codeAndLength = r.GetUI16();
					TagType tagType = (TagType)(codeAndLength >> 6);
					uint length = codeAndLength & 0x3Fu;
					if (length == 0x3F)
					{
						length = r.GetUI32();
					}
					if (tagType == TagType.End)
					{
						break;
					}
					uint start = r.Position;
					ISwfTag tag = ReadTag(r, tagType, length);
					if (tag != null)
					{
						Tags.Add(tag);
					}
					// Jumping to start + length keeps the loop aligned however many bytes the tag
					// reader took.
					r.Position = start + length;
				}
				// A file that runs out of bytes without an End tag still counts as valid when the
				// frame count is positive and the last tag did not end past the buffer.
				IsValid = Header.FrameCount > 0 && r.Position <= bytes.Length;
			}
			catch (EndOfStreamException)
			{
				IsValid = false;
			}
		}

		ISwfTag ReadTag(SwfReader r, TagType tagType, uint length)
		{
			switch (tagType)
			{
				case TagType.ShowFrame:
					return new ShowFrame(r);
				case TagType.FrameLabel:
					return new FrameLabelTag(r);
				case TagType.PlaceObject:
					return Place(new PlaceObjectTag(r, length));
				case TagType.PlaceObject2:
					return Place(new PlaceObject2Tag(r, Header.Version));
				case TagType.PlaceObject3:
					return Place(new PlaceObject3Tag(r));
				case TagType.RemoveObject:
					return new RemoveObjectTag(r);
				case TagType.RemoveObject2:
					return new RemoveObject2Tag(r);
				case TagType.DefineShape:
					return ScaleShape(new DefineShapeTag(r, ShapeType.DefineShape));
				case TagType.DefineShape2:
					return ScaleShape(new DefineShape2Tag(r));
				case TagType.DefineShape3:
					return ScaleShape(new DefineShape3Tag(r));
				case TagType.DefineShape4:
					return ScaleShape(new DefineShape4Tag(r));
				case TagType.DefineText:
				case TagType.DefineText2:
				case TagType.DefineEditText:
					// All three text tag types are read by the edit-text reader, and each one is
					// counted in TextFieldsCount.
					DefineEditTextTag text = new DefineEditTextTag(r);
					text.FixForCoordinateMult(CoordinateMult);
					++TextFieldsCount;
					return text;
				case TagType.DefineBits:
				case TagType.DefineBitsJPEG2:
				case TagType.DefineBitsJPEG3:
					return new DefineBitsJPEGTag(r, length, tagType);
				case TagType.DefineBitsLossless:
				case TagType.DefineBitsLossless2:
					return new DefineBitsLosslessTag(r, length);
				default:
					return null;
			}
		}

		/// <summary>
		/// MaxDepth tracks the deepest depth used by any place tag; matrix translations are scaled
		/// here even when the multiplier is 1.
		/// </summary>
		PlaceObjectTag Place(PlaceObjectTag tag)
		{
			if (tag.Depth > MaxDepth)
			{
				MaxDepth = tag.Depth;
			}
			if (tag.HasMatrix)
			{
				ScaleMatrix(tag.Matrix);
			}
			return tag;
		}

		DefineShapeTag ScaleShape(DefineShapeTag tag)
		{
			if (CoordinateMult == 1f)
			{
				return tag;
			}
			ScaleFills(tag.Shapes.FillStyles);
			foreach (ShapeRecord record in tag.Shapes.ShapeRecords)
			{
				StyleChangedRecord style = record as StyleChangedRecord;
				StraightEdgeRecord edge = record as StraightEdgeRecord;
				if (style != null)
				{
					// Casting to int truncates toward zero, so a delta of 25 with a multiplier of
					// 0.5 becomes 12.
					style.MoveDeltaX = (int)(style.MoveDeltaX * CoordinateMult);
					style.MoveDeltaY = (int)(style.MoveDeltaY * CoordinateMult);
					if (style.NewFillStyles != null) ScaleFills(style.NewFillStyles);
				}
				if (edge != null)
				{
					edge.DeltaX = (int)(edge.DeltaX * CoordinateMult);
					edge.DeltaY = (int)(edge.DeltaY * CoordinateMult);
				}
			}
			return tag;
		}

		void ScaleFills(List<IFillStyle> fills)
		{
			// Only bitmap fills carry a matrix here; other fill styles are left unchanged.
			foreach (BitmapFill fill in fills.OfType<BitmapFill>())
			{
				ScaleMatrix(fill.Matrix);
			}
		}

		void ScaleMatrix(Matrix matrix)
		{
			matrix.TranslateX *= CoordinateMult;
			matrix.TranslateY *= CoordinateMult;
		}

		/// <summary>
		/// Only valid bitmap tags are added, keyed by character id; this has to happen before the
		/// tree's Arrange.
		/// </summary>
		public void AddBitmapSizes(TextureAtlasBinaryTree atlasTree)
		{
			foreach (BitmapTag bitmap in Tags.OfType<BitmapTag>().Where(b => b.IsValid()))
			{
				atlasTree.AddTexture(bitmap.CharacterId, bitmap.Width, bitmap.Height);
			}
		}
	}
}

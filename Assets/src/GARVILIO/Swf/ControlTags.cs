/*
 * Reads the display-list and frame-control tags, each constructor consuming its fields from the
 * reader in file order. EndTag and ShowFrame read nothing, FrameLabelTag reads one string, and the
 * place and remove tags read flag bits first and then only the fields those flags announce.
 * Subclasses run parameterless base constructors so that no field is read twice.
 */
namespace GARVILIO.Swf
{
	public struct EndTag : IControlTag
	{
		#region Constructors (1) 

		public EndTag(SwfReader r){}

		#endregion Constructors 

		#region Properties (1) 

		public TagType TagType
		{
			get { return TagType.End; }
		}

		#endregion Properties 

		#region Methods (1) 

		public string Dump()
		{
			return "End";
		}

		#endregion Methods 

	}

	public struct FrameLabelTag : IControlTag
	{
		#region Fields (1) 

		public string TargetName;

		#endregion Fields 

		#region Constructors (1) 

		public FrameLabelTag(SwfReader r)
		{
			this.TargetName = r.GetString();
		}

		#endregion Constructors 

		#region Properties (1) 

		public TagType TagType
		{
			get { return TagType.FrameLabel; }
		}

		#endregion Properties 

		#region Methods (1) 

		public string Dump()
		{
			return "FrameLabel: " + TargetName;
		}

		#endregion Methods 
	}

	public class PlaceObject2Tag : PlaceObjectTag, IControlTag
	{
		#region Fields (7) 

		public bool HasClipActions;
		public bool HasClipDepth;
		public bool HasName;
		public bool HasRatio;
		public uint Ratio;
		public string Name;
		public uint ClipDepth;

		#endregion Fields 

		#region Constructors (2) 

		public PlaceObject2Tag(){}

		public PlaceObject2Tag(SwfReader r, byte swfVersion)
		{
			// The eight flags are read one bit each in this order and decide which optional fields
			// follow the 16-bit depth.
			HasClipActions = r.GetBit();
			HasClipDepth = r.GetBit();
			HasName = r.GetBit();
			HasRatio = r.GetBit();
			HasColorTransform = r.GetBit();
			HasMatrix = r.GetBit();
			HasCharacter = r.GetBit();
			HasMove = r.GetBit();

			Depth = r.GetUI16();

			// Optional fields must be read in exactly this order, since each starts where the
			// previous one ended; a cleared flag leaves its field at its default.
			if(HasCharacter) Character = r.GetUI16();
			if(HasMatrix) Matrix = new Braredex.SWF.Matrix(r);
			if(HasColorTransform) ColorTransform = new ColorTransform(r);
			if(HasRatio) Ratio = r.GetUI16();
			if(HasName) Name = r.GetString();
			if(HasClipDepth) ClipDepth = r.GetUI16();
		}

		#endregion Constructors 

		#region Properties (1) 

		public TagType TagType
		{
			get { return TagType.PlaceObject2; }
		}

		#endregion Properties 
	}

	public class PlaceObject3Tag : PlaceObject2Tag, IControlTag
	{
		/// <summary>
		/// Runs the parameterless base constructor, so every field is read here and none by
		/// PlaceObject2Tag's reading constructor.
		/// </summary>
		public PlaceObject3Tag(SwfReader r)
		{
			HasClipActions = r.GetBit();
			HasClipDepth = r.GetBit();
			HasName = r.GetBit();
			HasRatio = r.GetBit();
			HasColorTransform = r.GetBit();
			HasMatrix = r.GetBit();
			HasCharacter = r.GetBit();
			HasMove = r.GetBit();
			// A second flag byte is consumed, taking 16 flag bits in total before Depth: of its
			// first 5 bits the last announces a class name, which comes before the character id;
			// the other 3 are skipped.
			uint flags = r.GetBits(5);
			r.SkipBits(3);

			Depth = r.GetUI16();

			if ((flags & 1) != 0) r.GetString();
			if (HasCharacter) Character = r.GetUI16();
			if (HasMatrix) Matrix = new Braredex.SWF.Matrix(r);
			if (HasColorTransform) ColorTransform = new ColorTransform(r);
			if (HasRatio) Ratio = r.GetUI16();
			if (HasName) Name = r.GetString();
			if (HasClipDepth) ClipDepth = r.GetUI16();
		}

		#region Properties (1) 

		public new TagType TagType
		{
			get { return TagType.PlaceObject3; }
		}

		#endregion Properties 
	}

	public class RemoveObject2Tag : IControlTag
	{
		#region Fields (1) 

		public uint Depth;

		#endregion Fields 

		#region Constructors (2) 

		public RemoveObject2Tag(SwfReader r)
		{
			Depth = r.GetUI16();
		}

		public RemoveObject2Tag(){}

		#endregion Constructors 

		#region Properties (1) 

		public TagType TagType
		{
			get { return TagType.RemoveObject2; }
		}

		#endregion Properties 

		#region Methods (1) 

		public string Dump()
		{
			return "RemoveObject2: " + Depth;
		}

		#endregion Methods 
	}

	public class RemoveObjectTag : RemoveObject2Tag, IControlTag
	{
		#region Fields (1) 

		public uint Character;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// The implicit base call goes to the empty RemoveObject2Tag constructor, so Depth is read
		/// only here, after the character id.
		/// </summary>
		public RemoveObjectTag(SwfReader r)
		{
			Character = r.GetUI16();
			Depth = r.GetUI16();
		}

		public TagType TagType
		{
			get { return TagType.RemoveObject; }
		}

		#endregion Constructors 

	}

	public struct ShowFrame : IControlTag
	{
		#region Constructors (1) 

		public ShowFrame(SwfReader r){}

		#endregion Constructors 

		#region Properties (1) 

		public TagType TagType
		{
			get { return TagType.ShowFrame; }
		}

		#endregion Properties 

		#region Methods (1) 

		public string Dump()
		{
			return "Show Frame";
		}

		#endregion Methods 
	}
}

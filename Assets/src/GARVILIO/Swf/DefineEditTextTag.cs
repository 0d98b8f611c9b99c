/*
 * Reads a text field's character id and bounding rectangle, and can rescale those bounds; Dump
 * returns a fixed label.
 */
namespace GARVILIO.Swf
{
	/// <summary>
	/// Summary description for DefineEditTextTag.
	/// </summary>
	public class DefineEditTextTag : ISwfTag
	{
		#region Fields (2) 

		public uint CharacterID;
		public Rect Bounds;

		#endregion Fields 

		#region Constructors (1) 

		public DefineEditTextTag(SwfReader r)
		{
			this.CharacterID	= r.GetUI16();
			this.Bounds			= new Rect(r);
		}

		#endregion Constructors 

		#region Properties (1) 

		public TagType TagType
		{
			get { return TagType.DefineEditText; }
		}

		#endregion Properties 

		#region Methods (2) 

		// Public Methods (2) 

		public void FixForCoordinateMult(float coordinateMult)
		{
			// An exact 1.0 leaves the bounds alone; otherwise each edge is multiplied and
			// truncated toward zero, so 25 times 0.5 gives 12 and -25 times 0.5 gives -12.
			if(1.0f == coordinateMult) return;

			this.Bounds.XMin = (int)(this.Bounds.XMin * coordinateMult);
			this.Bounds.YMin = (int)(this.Bounds.YMin * coordinateMult);
			this.Bounds.XMax = (int)(this.Bounds.XMax * coordinateMult);
			this.Bounds.YMax = (int)(this.Bounds.YMax * coordinateMult);
		}
		
		public string Dump()
		{
			return "DefineEditText";
		}

		#endregion Methods 
	}
}

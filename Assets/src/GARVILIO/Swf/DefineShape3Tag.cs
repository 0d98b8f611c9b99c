/*
 * Parses a shape in DefineShape3 mode via the base constructor; the hiding TagType answers only
 * through DefineShape3Tag-typed references.
 */
namespace GARVILIO.Swf
{
	/// <summary>
	/// Summary description for DefineShape3Tag.
	/// </summary>
	public class DefineShape3Tag : DefineShapeTag
	{
		public DefineShape3Tag(SwfReader r) : base(r, ShapeType.DefineShape3) {}

		#region Properties (1) 

		public new TagType TagType
		{
			get { return TagType.DefineShape3; }
		}

		#endregion Properties 
	}
}

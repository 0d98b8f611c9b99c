/*
 * Parses a shape in DefineShape2 mode via the base constructor; the hiding TagType answers only
 * through DefineShape2Tag-typed references.
 */
namespace GARVILIO.Swf
{
	/// <summary>
	/// Summary description for DefineShape2Tag.
	/// </summary>
	public class DefineShape2Tag : DefineShapeTag
	{
		public DefineShape2Tag(SwfReader r) : base(r, ShapeType.DefineShape2) {}

		#region Properties (1) 

		public new TagType TagType
		{
			get { return TagType.DefineShape2; }
		}

		#endregion Properties 
	}
}

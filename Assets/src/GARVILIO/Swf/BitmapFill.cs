/*
 * Holds one bitmap fill style: the bitmap character id, its placement matrix, and the fill type
 * fixed at construction and exposed read-only.
 */
namespace GARVILIO.Swf
{
	/// <summary>
	/// Summary description for BitmapFill.
	/// </summary>
	public class BitmapFill : IFillStyle
	{
		#region Fields (3) 

		public uint CharacterId;
		public Braredex.SWF.Matrix Matrix;
		FillType fillType;

		#endregion Fields 

		#region Constructors (1) 

		public BitmapFill(uint characterId, Braredex.SWF.Matrix matrix, FillType fillType)
		{
			CharacterId = characterId;
			Matrix = matrix;
			this.fillType = fillType;
		}

		#endregion Constructors 

		#region Properties (1) 

		public FillType FillType
		{
			get { return fillType; }
		}

		#endregion Properties 
	}
}

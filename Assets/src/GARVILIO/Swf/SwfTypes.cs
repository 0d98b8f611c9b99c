/*
 * Small SWF types shared by the tag readers: the control tag marker, the fill style interface and
 * its type codes, the lossless bitmap formats, and CXFORM / CXFORMWITHALPHA colour transforms.
 */
namespace GARVILIO.Swf
{
	public interface IControlTag : ISwfTag
	{
	}

	public interface IFillStyle
	{
		FillType FillType { get; }
	}

	public enum FillType : byte
	{
		Solid = 0x00,
		LinearGradient = 0x10,
		RadialGradient = 0x12,
		FocalRadialGradient = 0x13,
		RepeatingBitmap = 0x40,
		ClippedBitmap = 0x41,
		NonSmoothedRepeatingBitmap = 0x42,
		NonSmoothedClippedBitmap = 0x43
	}

	public enum BitmapFormat : byte
	{
		Colormapped8Bit = 3,
		RGB24Bit = 5
	}

	/// <summary>
	/// Multiply terms are 8.8 fixed point (256 is 1.0), add terms are -255..255 per channel.
	/// </summary>
	public class ColorTransform
	{
		public int RedMult = 256, GreenMult = 256, BlueMult = 256, AlphaMult = 256;
		public int RedAdd, GreenAdd, BlueAdd, AlphaAdd;

		public ColorTransform(SwfReader r, bool withAlpha = true)
		{
			r.Align();
			bool hasAdd = r.GetBit();
			bool hasMult = r.GetBit();
			int bits = (int)r.GetBits(4);
			if (hasMult)
			{
				RedMult = r.GetSignedBits(bits);
				GreenMult = r.GetSignedBits(bits);
				BlueMult = r.GetSignedBits(bits);
				if (withAlpha) AlphaMult = r.GetSignedBits(bits);
			}
			if (hasAdd)
			{
				RedAdd = r.GetSignedBits(bits);
				GreenAdd = r.GetSignedBits(bits);
				BlueAdd = r.GetSignedBits(bits);
				if (withAlpha) AlphaAdd = r.GetSignedBits(bits);
			}
			r.Align();
		}
	}
}

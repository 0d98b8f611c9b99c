/*
 * The SWF RECT record in twips: a 5-bit field size, then XMin, XMax, YMin and YMax as signed bit
 * fields, byte-aligned before and after. It lives in GARVILIO, not GARVILIO.Swf, so that files
 * importing both UnityEngine and GARVILIO.Swf still see UnityEngine.Rect as Rect.
 */
namespace GARVILIO
{
	public class Rect
	{
		public int XMin;
		public int XMax;
		public int YMin;
		public int YMax;

		public Rect(SwfReader r)
		{
			r.Align();
			int bits = (int)r.GetBits(5);
			XMin = r.GetSignedBits(bits);
			XMax = r.GetSignedBits(bits);
			YMin = r.GetSignedBits(bits);
			YMax = r.GetSignedBits(bits);
			r.Align();
		}
	}
}

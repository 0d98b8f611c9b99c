/*
 * The SWF MATRIX record: optional scale and rotate/skew terms (16.16 fixed-point bit fields) and a
 * translation, which is kept in pixels (twips / 20) so it matches the shape vertices that Data
 * builds. Placements that keep their matrix share the same instance, so != tells a moved
 * placement from a kept one.
 */
using UnityEngine;

namespace Braredex.SWF
{
  public class Matrix
  {
    public float ScaleX = 1;
    public float ScaleY = 1;
    public float RotateSkew0;
    public float RotateSkew1;
    public float TranslateX;
    public float TranslateY;

    static readonly Matrix identity = new Matrix();
    public static Matrix Identity
    {
      get { return identity; }
    }

    public Matrix()
    {
    }

    public Matrix(SwfReader r)
    {
      r.Align();
      if (r.GetBit())
      {
        int bits = (int)r.GetBits(5);
        ScaleX = r.GetFixedBits(bits);
        ScaleY = r.GetFixedBits(bits);
      }
      if (r.GetBit())
      {
        int bits = (int)r.GetBits(5);
        RotateSkew0 = r.GetFixedBits(bits);
        RotateSkew1 = r.GetFixedBits(bits);
      }
      int translateBits = (int)r.GetBits(5);
      TranslateX = r.GetSignedBits(translateBits) * DefineShapeTag.kMetersInTwip;
      TranslateY = r.GetSignedBits(translateBits) * DefineShapeTag.kMetersInTwip;
      r.Align();
    }

    public Vector2 TransformedPoint(Vector2 point)
    {
      return new Vector2(point.x * ScaleX + point.y * RotateSkew1 + TranslateX,
        point.x * RotateSkew0 + point.y * ScaleY + TranslateY);
    }
  }
}

/*
 * One bit per atlas pixel, set where the pixel is not fully transparent, for hit tests with alpha
 * test on. Built from the RGBA32 page buffer (rows from the bottom, as the texture has them), so a
 * texture coordinate picks its pixel directly.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Braredex.SWF
{
  public class AlphaBuffer
  {
    BitArray bits;
    int width;
    int height;

    public AlphaBuffer(byte[] rgba, int width, int height)
    {
      this.width = width;
      this.height = height;
      bits = new BitArray(width * height);
      for (int i = 0; i < bits.Length; ++i)
      {
        bits[i] = rgba[4 * i + 3] != 0;
      }
    }

    /// <summary>
    /// Bytes held.
    /// </summary>
    public int Size
    {
      get { return (bits.Length + 7) / 8; }
    }

    internal bool IsOpaque(Vector2 uv)
    {
      int x = Math.Min(Math.Max((int)(uv.x * width), 0), width - 1);
      int y = Math.Min(Math.Max((int)(uv.y * height), 0), height - 1);
      return bits[y * width + x];
    }
  }
}

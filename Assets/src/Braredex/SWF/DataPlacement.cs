/*
 * The other half of Data: the content rect of a label, the shapes (bitmap quads with atlas page and
 * texture coordinates) and the placements (a shape at a depth in one frame, with its matrix and
 * colour transform). Shape vertices are in pixels with y down as in the SWF; a placement's mesh
 * vertices are the matrix applied to them with y turned up. Each quad is 4 vertices and 2
 * triangles (0 1 2, 0 2 3).
 */
using System;
using UnityEngine;
using GARVILIO.Swf;

namespace Braredex.SWF
{
  public partial class Data
  {
    /// <summary>
    /// Bounds of every quad shown in the label's frames, in the player's local space; an empty
    /// rect if none.
    /// </summary>
    void AddContentRectForLabel(string labelName, out Rect rect)
    {
      Label label = labels[labelName];
      float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
      for (int frame = label.OriginFrame; frame <= label.LastFrame; ++frame)
      {
        if (placementGrid[frame] == null)
        {
          continue;
        }
        foreach (Placement placement in placementGrid[frame])
        {
          foreach (Vector2 point in placement.xy)
          {
            xMin = Math.Min(xMin, point.x);
            yMin = Math.Min(yMin, point.y);
            xMax = Math.Max(xMax, point.x);
            yMax = Math.Max(yMax, point.y);
          }
        }
      }
      rect = xMin <= xMax ? new Rect(xMin, yMin, xMax - xMin, yMax - yMin) : new Rect();
      rectsPerLabel[labelName] = rect;
    }

    internal class Shape
    {
      public int quadsCount;
      public bool isCustomTextureShape;
      public int[] materialIndex;
      public Vector2[] xy;
      public Vector2[] uv;

      public Shape(int quadsCount)
      {
        this.quadsCount = quadsCount;
        materialIndex = new int[quadsCount];
        xy = new Vector2[4 * quadsCount];
        uv = new Vector2[4 * quadsCount];
      }
    }

    internal class Placement
    {
      public Shape shape;
      public Matrix matrix;
      public CurrentShader currentShader;
      public Vector2[] xy;
      Vector2[] lerpXY;
      Color32 colorMult = new Color32(255, 255, 255, 255);
      Vector4 colorAdd;

      /// <summary>
      /// The same placement shown again in the next frame, with no motion toward a later frame.
      /// </summary>
      public Placement GetCopy()
      {
        Placement copy = (Placement)MemberwiseClone();
        copy.lerpXY = null;
        return copy;
      }

      /// <summary>
      /// The matrix of the next frame: between frames the vertices move linearly toward it.
      /// </summary>
      public void SetLerpMatrix(Matrix lerpMatrix)
      {
        lerpXY = Transform(lerpMatrix);
      }

      public void CalculateDefaultMesh()
      {
        xy = Transform(matrix);
      }

      Vector2[] Transform(Matrix m)
      {
        Vector2[] result = new Vector2[shape.xy.Length];
        for (int i = 0; i < result.Length; ++i)
        {
          Vector2 point = m.TransformedPoint(shape.xy[i]);
          result[i] = new Vector2(point.x, -point.y);
        }
        return result;
      }

      /// <summary>
      /// Side lengths of the first quad as placed.
      /// </summary>
      public Vector2 DefaultSizeXY()
      {
        return new Vector2(Vector2.Distance(xy[0], xy[1]), Vector2.Distance(xy[1], xy[2]));
      }

      /// <summary>
      /// Null means no transform. Any add term needs the ColorAdd shader, any multiply term other
      /// than 1.0 the ColorMult shader.
      /// </summary>
      public void AppyColorTransform(ColorTransform ct)
      {
        if (ct == null)
        {
          colorMult = new Color32(255, 255, 255, 255);
          colorAdd = new Vector4(0, 0, 0, 0);
          currentShader = CurrentShader.Default;
          return;
        }
        colorMult = new Color32(Mult(ct.RedMult), Mult(ct.GreenMult), Mult(ct.BlueMult), Mult(ct.AlphaMult));
        colorAdd = new Vector4(ct.RedAdd / 255f, ct.GreenAdd / 255f, ct.BlueAdd / 255f, ct.AlphaAdd / 255f);
        if (ct.RedAdd != 0 || ct.GreenAdd != 0 || ct.BlueAdd != 0 || ct.AlphaAdd != 0)
        {
          currentShader = CurrentShader.ColorAdd;
        }
        else
        {
          bool isMult = ct.RedMult != 256 || ct.GreenMult != 256 || ct.BlueMult != 256 || ct.AlphaMult != 256;
          currentShader = isMult ? CurrentShader.ColorMult : CurrentShader.Default;
        }
      }

      static byte Mult(int term)
      {
        return (byte)Math.Min(Math.Max(term * 255 / 256, 0), 255);
      }

      public void CopyColorTransform(Placement other)
      {
        colorMult = other.colorMult;
        colorAdd = other.colorAdd;
        currentShader = other.currentShader;
      }

      /// <summary>
      /// A point hits a quad it lies in, unless the quad's page has an alpha buffer and the pixel
      /// under the point is transparent.
      /// </summary>
      public bool CheckCollision(Vector2 point, AlphaBuffer[] alphaBuffers)
      {
        for (int q = 0; q < shape.quadsCount; ++q)
        {
          Vector2 uv;
          if (!InTriangle(point, 4 * q, 4 * q + 1, 4 * q + 2, out uv) && !InTriangle(point, 4 * q, 4 * q + 2, 4 * q + 3, out uv))
          {
            continue;
          }
          int page = shape.materialIndex[q];
          AlphaBuffer buffer = alphaBuffers != null && page < alphaBuffers.Length ? alphaBuffers[page] : null;
          if (buffer == null || buffer.IsOpaque(uv))
          {
            return true;
          }
        }
        return false;
      }

      bool InTriangle(Vector2 p, int a, int b, int c, out Vector2 uv)
      {
        uv = Vector2.zero;
        Vector2 e1 = xy[b] - xy[a], e2 = xy[c] - xy[a], d = p - xy[a];
        float det = e1.x * e2.y - e2.x * e1.y;
        if (det == 0)
        {
          return false;
        }
        float s = (d.x * e2.y - e2.x * d.y) / det;
        float t = (e1.x * d.y - d.x * e1.y) / det;
        if (s < 0 || t < 0 || s + t > 1)
        {
          return false;
        }
        uv = shape.uv[a] + (shape.uv[b] - shape.uv[a]) * s + (shape.uv[c] - shape.uv[a]) * t;
        return true;
      }

      /// <summary>
      /// Writes this placement's quads at the render struct's cursor; a quad on another page than
      /// the previous one opens the next material group.
      /// </summary>
      public void FillData(RenderStruct rs, float frameLerp)
      {
        for (int q = 0; q < shape.quadsCount; ++q)
        {
          int mat = shape.materialIndex[q];
          if (mat != rs.originalMaterialIndex)
          {
            rs.originalMaterialIndex = mat;
            ++rs.materialIndex;
          }
          int v = rs.verticeIndex;
          for (int k = 0; k < 4; ++k)
          {
            int i = 4 * q + k;
            rs.vertices[v + k] = lerpXY != null ? xy[i] + (lerpXY[i] - xy[i]) * frameLerp : xy[i];
            rs.uv[v + k] = shape.uv[i];
            if (rs.currentShader != CurrentShader.Default)
            {
              rs.colorMults[v + k] = colorMult;
            }
            if (rs.currentShader == CurrentShader.ColorAdd)
            {
              rs.colorAdds[v + k] = colorAdd;
            }
          }
          int[] indices = rs.quadIndices[rs.materialIndex];
          int n = rs.quadIndiceIndexes[rs.materialIndex];
          indices[n] = v;
          indices[n + 1] = v + 1;
          indices[n + 2] = v + 2;
          indices[n + 3] = v;
          indices[n + 4] = v + 2;
          indices[n + 5] = v + 3;
          rs.quadIndiceIndexes[rs.materialIndex] = n + 6;
          rs.verticeIndex = v + 4;
        }
      }
    }
  }
}

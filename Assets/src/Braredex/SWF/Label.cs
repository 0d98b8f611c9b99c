/*
 * A named, inclusive frame range; FrameCount counts both ends, so frames 3 to 7 give 5.
 */
using UnityEngine;

namespace Braredex.SWF
{
  class Label
  {
    public int OriginFrame;
    public int LastFrame;
    public string Name;
    public Vector2 CustomTextureMaxSize;
    public bool IsOneFrameLabel;
    public int FrameCount
    {
      get
      {
        return LastFrame - OriginFrame + 1;
      }
    }
  }
}

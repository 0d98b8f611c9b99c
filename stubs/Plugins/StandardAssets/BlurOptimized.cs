// Stands in for Unity Standard Assets' image effects (BlurOptimized): holds its settings; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour
    {
    }

    public class BlurOptimized : PostEffectsBase
    {
        public int downsample = 1;
        public float blurSize = 3.0f;
        public int blurIterations = 2;
        public Shader blurShader;
    }
}

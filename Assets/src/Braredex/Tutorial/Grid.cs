/*
 * Builds a full-screen background grid: a 16×16 texture holding one opaque white row and one white
 * column is tiled across a single quad centred on the main camera. The quad uses a point-filtered,
 * alpha-blended material on the "Background Tutorial" sorting layer. Awake calls Init, which is
 * guarded so it runs once. Init creates the texture, then the material, then reads the Mesh
 * property for a freshly built quad. The texture, material and mesh carry DontSave and belong to
 * this component, so OnDestroy destroys each one that exists.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Braredex.Tutorial {

    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    public class Grid : MonoBehaviour {

        private bool isInitialized;
        private int currentWidth;
        private int currentHeight;
        private Texture2D gridTexture;
        private Material gridMaterial;
        private Mesh gridMesh;

        public void Init() {
            // Repeat calls return early. The flag is set before any resource is created, so a
            // second call never builds a second texture, material or mesh.
            if (isInitialized)
                return;

            // Centres the quad on the camera in x and y; the two-argument Vector3 puts it at z =
            // 0.
            transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y);
            isInitialized = true;

            // A 16×16 RGBA32 texture needs 16 * 16 * 4 = 1024 bytes, which is exactly the size of
            // the array Texture returns.
            gridTexture = new Texture2D(16, 16, TextureFormat.RGBA32, false);
            // Repeat wrap lets UVs above 1 tile the pattern, which is how Mesh draws several grid
            // cells on one quad.
            gridTexture.wrapMode = TextureWrapMode.Repeat;
            gridTexture.LoadRawTextureData(Texture);
            gridTexture.Apply();
            gridTexture.hideFlags = HideFlags.DontSave;
            // Point filtering keeps the one-pixel lines sharp instead of blending them with the
            // transparent neighbours when magnified.
            gridTexture.filterMode = FilterMode.Point;

            Material material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
            material.mainTexture = gridTexture;
            gridMaterial = material;

            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            meshRenderer.receiveShadows = false;
            meshRenderer.useLightProbes = false;
            meshRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
            meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
            meshRenderer.sortingOrder = 0;
            meshRenderer.sortingLayerName = "Background Tutorial";
            meshRenderer.material = material;

            // Each read of Mesh builds a new mesh, so the reference is kept here for OnDestroy.
            gridMesh = Mesh;
            GetComponent<MeshFilter>().mesh = gridMesh;
        }

        /// <summary>
        /// Returns raw RGBA bytes for one grid cell. Every byte not written stays 0, which is a
        /// fully transparent pixel.
        /// </summary>
        byte[] Texture {
            get {
                byte[] pixels = new byte[1024];
                int index = 0;
                // The first 64 bytes are row 0 (16 pixels × 4 channels), all set to opaque white.
                while (index != 64)
                    pixels[index++] = 255;

                // The four i++ plus the step of 60 advance 64 bytes, one full row, per pass. Each
                // pass whitens the first pixel of a row (i = 0, 64, 128 … 960), which forms the
                // left column.
                for (int i = 0; i < 1024; i += 60) {
                    pixels[i++] = 255;
                    pixels[i++] = 255;
                    pixels[i++] = 255;
                    pixels[i++] = 255;
                }
                return pixels;
            }
        }

        /// <summary>
        /// Builds one quad covering the camera's orthographic view, with UVs scaled against a
        /// 1024×640 reference screen. Reading it also records the current screen size.
        /// </summary>
        Mesh Mesh {
            get {
                currentWidth = Screen.width;
                currentHeight = Screen.height;
                float heightScale = 640f / Screen.height;
                float widthScale = 1024f / Screen.width;
                Debug.Log(string.Concat(new object[] { currentWidth, " ", currentHeight, "|", Camera.main.orthographicSize, "|", widthScale, " ", heightScale }));

                float referenceHalfWidth = 512f;
                // Equals 320 * height / width. A 1024×768 screen gives 240, below 512, so the
                // first branch runs; only screens with height/width of 1.6 or more reach the else
                // branch.
                float screenHalfWidth = 640f / (2f * Screen.width / Screen.height);
                // orthographicSize is half the visible height of an orthographic camera, so this
                // is the full view height in world units.
                float worldHeight = 2f * Camera.main.orthographicSize;
                float worldWidth;
                if (referenceHalfWidth > screenHalfWidth)
                    worldWidth = worldHeight * Camera.main.aspect;
                else
                    worldWidth = worldHeight / Camera.main.aspect;

                float halfWidth = worldWidth * 0.5f;
                float halfHeight = worldHeight * 0.5f;

                Vector3[] vertices = new Vector3[4];
                vertices[0] = new Vector3(-halfWidth, -halfHeight);
                vertices[1] = new Vector3(halfWidth, -halfHeight);
                vertices[2] = new Vector3(halfWidth, halfHeight);
                vertices[3] = new Vector3(-halfWidth, halfHeight);

                // Number of texture repeats across the quad. For example, orthographicSize 5 on a
                // 1024×640 screen gives worldHeight 10, worldWidth 16 and both scales 1, so
                // uvWidth is 1 and uvHeight is 0.625.
                float uvWidth = worldWidth / 16f / widthScale;
                float uvHeight = worldHeight / 16f / heightScale;

                Vector2[] uv = new Vector2[4];
                uv[0] = new Vector2(0f, 0f);
                uv[1] = new Vector2(uvWidth, 0f);
                uv[2] = new Vector2(uvWidth, uvHeight);
                uv[3] = new Vector2(0f, uvHeight);

                // The vertices run counter-clockwise from bottom-left, so the Quads topology forms
                // one face from them in this order.
                int[] indices = new int[4];
                indices[0] = 0;
                indices[1] = 1;
                indices[2] = 2;
                indices[3] = 3;

                Mesh mesh = new Mesh();
                // With DontSave, Unity does not clean the mesh up on its own, which is why
                // OnDestroy destroys it.
                mesh.hideFlags = HideFlags.DontSave;
                mesh.vertices = vertices;
                mesh.uv = uv;
                mesh.SetIndices(indices, MeshTopology.Quads, 0);
                return mesh;
            }
        }

        /// <summary>
        /// Releases the three objects Init created; the null checks cover the case where Init never
        /// ran.
        /// </summary>
        void OnDestroy() {
            if (gridMesh != null)
                Destroy(gridMesh);
            if (gridMaterial != null)
                Destroy(gridMaterial);
            if (gridTexture != null)
                Destroy(gridTexture);
        }

        void Awake() {
            Init();
        }
    }
}

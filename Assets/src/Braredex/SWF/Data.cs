/*
 * Parses SWF bytes into per-frame render data for Unity meshes. Loading reads the header, packs
 * every bitmap into atlas pages and creates three materials per page (default, color-multiply and
 * color-add shaders). It then walks the tag stream once to build shapes, per-frame placement
 * lists, labels, and per-frame material and vertex counts. PrepareTextures, run through NewTest,
 * turns the atlas byte buffers into textures; the async path leaves that call to the caller after
 * IsValid2 becomes true. FillMeshAndMaterials and FillMesh rebuild a mesh for one frame through a
 * shared RenderStruct sized for the busiest frame, and CheckCollision tests a point against a
 * frame's placements.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using GARVILIO.Swf;
using VacuumShaders.TextureAdjustments;
using Braredex.SWF;
using Assets.Plugins.SWF;

namespace Braredex.SWF
{
  public partial class Data
  {
    /// <summary>
    /// Ordered by cost, so the code picks the hardest shader with '&gt;'; the value is also the
    /// offset inside each page's triple in allocatedMaterials, e.g. page 2 with ColorAdd is index
    /// 3*2+2 = 8.
    /// </summary>
    internal enum CurrentShader : int
    {
     Default = 0,
     ColorMult = 1,
     ColorAdd = 2
    }
    /// <summary>
    /// Page size limit and border inset passed to the atlas packer in InitializeAtlasTree.
    /// </summary>
    const int kAtlasMaxWidth = 2048;
    const int kAtlasMaxHeight = 2048;
    const int kAtlasBorderInset = 2;
    /// <summary>
    /// Created lazily by ContentRectForLabel and consulted before AddContentRectForLabel is called.
    /// </summary>
    Dictionary<string, Rect> rectsPerLabel;
    /// <summary>
    /// Holder count kept by RetainReference and ReleaseReference, for owners to read through
    /// ReferenceCount.
    /// </summary>
    int referenceCount = 0;
    internal int ReferenceCount {
      get { return referenceCount; }
    }
    internal void RetainReference(){
      ++referenceCount;
    }
    internal void ReleaseReference() {
      --referenceCount;
    }

    string key;
    public string Key {
      get { return key; }
    }

    /// <summary>
    /// Result of LoadSWF: false when the SWF does not compile, or when it has neither atlas pages
    /// nor text fields.
    /// </summary>
    bool isValid;
    public bool IsValid {
      get { return isValid; }
    }

    /// <summary>
    /// Frame size in pixels, converted from twips in ReadHeaderInfo.
    /// </summary>
    float frameWidth;
    float frameHeight;
    float frameRate;
    protected int frameCount;

    public float FrameWidth {
      get { return frameWidth; }
    }
    public float FrameHeight {
      get { return frameHeight; }
    }
    public float FrameRate {
      get { return frameRate; }
    }
    public int FrameCount {
      get { return frameCount; }
    }
    /// <summary>
    /// Keyed by frame label name; a later label with the same name replaces the earlier entry.
    /// </summary>
    Dictionary<string, Label> labels;

    internal Dictionary<string, Label> Labels {
      get { return labels; }
    }

    public string[] AllLabels {
      get {
        return labels.Keys.ToArray();
      }
    }
    /// <summary>
    /// Slot count of every per-frame depth array; SWF depth d is stored at slot d-1.
    /// </summary>
    internal int totalDepth;
    /// <summary>
    /// Per frame, the placements that have quads, in ascending depth order; null for frames with
    /// none.
    /// </summary>
    internal Placement[][] placementGrid;
    /// <summary>
    /// True when the SWF has text fields; this adds the custom texture material index
    /// (materialCount) and two trailing alpha buffer slots.
    /// </summary>
    bool isCustomMaterialSupported;

    public bool IsCustomMaterialSupported {
      get {
        return isCustomMaterialSupported;
      }
    }

    /// <summary>
    /// Set only by the async path, once ReadDataFromSWF has finished on the ThreadedAction.
    /// </summary>
    public bool IsValid2 {
      get;
      private set;
    }
    /// <summary>
    /// Maxima over all frames; RenderStruct sizes its reusable arrays from them.
    /// </summary>
    int maxQuadsCount;
    int maxMaterialsCount;
    RenderStruct renderStruct;
    /// <summary>
    /// Per frame, one material per submesh run; a run on the text-field index stays null so a
    /// custom material can fill it, and the whole entry is null for an empty frame.
    /// </summary>
    Material[][] materialsPerFrame;
    /// <summary>
    /// Index counts per submesh run, 6 per quad.
    /// </summary>
    List<int>[] verticeCountPerFrameAndMaterial;
    /// <summary>
    /// The per-frame value picks which color streams a frame writes; the overall maximum decides
    /// which color arrays RenderStruct allocates.
    /// </summary>
    CurrentShader[] hardestShaderPerFrame;
    CurrentShader hardestShader;


    /// <summary>
    /// Three materials per atlas page, in CurrentShader order: default, multiply, add.
    /// </summary>
    internal Material[] allocatedMaterials;
    /// <summary>
    /// One buffer per page plus two trailing slots for custom textures when text fields exist; null
    /// when alpha testing is off.
    /// </summary>
    AlphaBuffer[] alphaBuffers;
    public int alphaBufferTotalSize;
    /// <summary>
    /// Reads the whole file into memory and loads synchronously; IsValid reports the outcome.
    /// </summary>
    public Data(string filePath, string key, float coordinateMult, bool isAlphaTestEnabled)
    {
      this.key = key;
      using (BinaryReader reader = new BinaryReader(File.OpenRead(filePath)))
      {
        if (reader != null)
        {
          isValid = LoadSWF(reader.ReadBytes((int)reader.BaseStream.Length), coordinateMult, isAlphaTestEnabled);
        }
      }
    }
    /// <summary>
    /// With isAsync, the frame data is filled in later, and IsValid only reports that compilation
    /// and atlas setup succeeded.
    /// </summary>
    public Data(byte[] bytes, string key, float coordinateMult, bool isAlphaTestEnabled, bool isAsync = false)
    {
      this.key = key;
      isValid = LoadSWF(bytes, coordinateMult, isAlphaTestEnabled, isAsync);
    }

    /// <summary>
    /// An unknown label is logged and yields an empty Rect without being cached; a known label is
    /// served from the cache, or computed by AddContentRectForLabel on a miss.
    /// </summary>
    public Rect ContentRectForLabel(string labelName)
    {
      Rect rect;
      if (!labels.ContainsKey(labelName))
      {
        Debug.Log("No label '" + labelName + "' in SWF with key '" + key + "'");
        rect = new Rect();
      }
      else
      {
        if (rectsPerLabel == null)
        {
          rectsPerLabel = new Dictionary<string, Rect>();
        }
        if (!rectsPerLabel.TryGetValue(labelName, out rect))
        {
          AddContentRectForLabel(labelName, out rect);
        }
      }
      return rect;
    }

    /// <summary>
    /// Rebuilds the mesh for one frame and assigns its materials; frameLerp is passed on to each
    /// placement's FillData. An empty frame leaves the mesh cleared and gives the renderer one null
    /// material.
    /// </summary>
    public void FillMeshAndMaterials(Mesh mesh, MeshRenderer renderer, Material customMaterial, int frameIndex, float frameLerp)
    {
      mesh.Clear();
      mesh.colors = null;
      mesh.tangents = null;

      Material[] materials = materialsPerFrame[frameIndex];
      if (materials == null) //  Null is when the frame is empty
      {
        renderer.materials = new Material[1];
      }
      else
      {
        int len = materials.Length;
        renderStruct.PrepareArrays(frameIndex, frameLerp, len);
        mesh.vertices = renderStruct.vertices;
        mesh.uv = renderStruct.uv;

        // Color streams are written only when the frame needs them: ColorMult writes colors32
        // only, and ColorAdd also writes the add values into tangents.
        if (renderStruct.currentShader != CurrentShader.Default)
        {
          mesh.colors32 = renderStruct.colorMults;
          if (renderStruct.currentShader != CurrentShader.ColorMult)
          {
            mesh.tangents = renderStruct.colorAdds;
          }
        }
        mesh.subMeshCount = len;
        for (int i = 0; i < len; ++i)
        {
          mesh.SetIndices(renderStruct.quadIndices[i], MeshTopology.Triangles, i);
          // Null slots belong to text-field runs and get the caller's customMaterial for this
          // assignment.
          if (customMaterial != null && materials[i] == null)
          {
            materials[i] = customMaterial;
          }
        }
        renderer.materials = materials;
        // The shared per-frame array is reset to null in those slots, so a later call with another
        // customMaterial still finds them as custom slots.
        if (customMaterial != null)
        {
          for (int i = 0; i < len; ++i)
          {
            if (materials[i] == customMaterial)
            {
              materials[i] = null;
            }
          }
        }
      }
    }
    /// <summary>
    /// Same mesh filling as FillMeshAndMaterials, but the renderer's materials are left untouched.
    /// </summary>
    public void FillMesh(Mesh mesh, int frameIndex, float frameLerp)
    {
      mesh.Clear();
      mesh.colors = null;
      mesh.tangents = null;
      Material[] materials = materialsPerFrame[frameIndex];
      if (materials != null) //  Null is when the frame is empty
      {
        int len = materials.Length;
        renderStruct.PrepareArrays(frameIndex, frameLerp, len);
        mesh.vertices = renderStruct.vertices;
        mesh.uv = renderStruct.uv;
        if (renderStruct.currentShader != CurrentShader.Default)
        {
          mesh.colors32 = renderStruct.colorMults;
          if (renderStruct.currentShader != CurrentShader.ColorMult)
          {
            mesh.tangents = renderStruct.colorAdds;
          }
        }
        mesh.subMeshCount = len;
        for (int i = 0; i < len; ++i)
        {
          mesh.SetIndices(renderStruct.quadIndices[i], MeshTopology.Triangles, i);
        }
      }
    }


    /// <summary>
    /// Walks the frame's placements from the highest depth down and stops at the first hit, so the
    /// topmost placement decides.
    /// </summary>
    internal bool CheckCollision(Vector2 point, int frameIndex, AlphaBuffer customTextureBufferFront = null, AlphaBuffer customTextureBufferBack = null)
    {
      Placement[] placements = placementGrid[frameIndex];
      if (placements != null)
      {
        // The two custom slots exist only when alpha buffers are allocated and text fields are
        // present; the caller's buffers occupy them only for this test.
        bool useCustomTextureBuffers = alphaBuffers != null && isCustomMaterialSupported;
        if (useCustomTextureBuffers)
        {
          alphaBuffers[alphaBuffers.Length - 2] = customTextureBufferBack;
          alphaBuffers[alphaBuffers.Length - 1] = customTextureBufferFront;
        }
        for (int i = placements.Length - 1; i >= 0; --i)
        {
          if (placements[i].CheckCollision(point, alphaBuffers))
          {
            return true;
          }
        }
        if (useCustomTextureBuffers)
        {
          alphaBuffers[alphaBuffers.Length - 1] = null;
          alphaBuffers[alphaBuffers.Length - 2] = null;
        }
      }
      return false;
    }
    /// <summary>
    /// Walks allocatedMaterials in triples. The texture shared by a triple is read from its base
    /// material, detached from all three, then destroyed along with them. Clearing the array makes
    /// a second call do nothing.
    /// </summary>
    public void DestroyMaterials()
    {
      if (allocatedMaterials != null)
      {
        var setCount = allocatedMaterials.Length / 3;
        int index = 0;
        for (int i = 0; i != setCount; ++i)
        {
          var baseMat = allocatedMaterials[index++];
          var mult = allocatedMaterials[index++];
          var add = allocatedMaterials[index++];
          var tex = baseMat.mainTexture;
          baseMat.mainTexture = null;
          mult.mainTexture = null;
          add.mainTexture = null;
          UnityEngine.Object.DestroyImmediate(tex);
          UnityEngine.Object.DestroyImmediate(baseMat);
          UnityEngine.Object.DestroyImmediate(mult);
          UnityEngine.Object.DestroyImmediate(add);
        }
        allocatedMaterials = null;
      }
    }
    /// <summary>
    /// Order matters: the atlas must be arranged before materials and buffers are created, and
    /// those must exist before ReadDataFromSWF, because bitmap tags decode into textureBuffers and
    /// frames index allocatedMaterials.
    /// </summary>
    bool LoadSWF(byte[] fileBytes, float coordinateMult, bool isAlphaTestEnabled, bool isAsync = false)
    {
      SwfReader reader = new SwfReader(fileBytes);
      compiledSwf = new SwfCompilationUnit(reader, coordinateMult);
      if (!compiledSwf.IsValid)
      {
        return false;
      }
      ReadHeaderInfo();
      if (InitializeAtlasTree())
      {
        PrepareMaterialsAndTextureBuffers();
        if (isAsync)
        {
          new ThreadedAction(delegate ()
          {
            ReadDataFromSWF(isAlphaTestEnabled);
            IsValid2 = true;
          });
        }
        else
        {
          ReadDataFromSWF(isAlphaTestEnabled);
          NewTest();
        }
        return true;
      }
      return false;
    }
    /// <summary>
    /// Parse-time state, dropped by NewTest once the textures exist.
    /// </summary>
    SwfCompilationUnit compiledSwf;
    TextureAtlasBinaryTree atlasTree;
    int materialCount;
    byte[][] textureBuffers;

    /// <summary>
    /// Can run only once, because it clears compiledSwf, atlasTree and textureBuffers, which
    /// PrepareTextures reads.
    /// </summary>
    public void NewTest()
    {
      PrepareTextures();
      textureBuffers = null;
      atlasTree = null;
      compiledSwf = null;
    }

    /// <summary>
    /// SWF sizes are in twips, 20 per pixel, e.g. an XMax of 15360 gives a width of 768.
    /// </summary>
    void ReadHeaderInfo()
    {
      SwfHeader header = compiledSwf.Header;
      frameWidth = (float)header.FrameSize.XMax / 20;
      frameHeight = (float)header.FrameSize.YMax / 20;
      frameRate = header.FrameRate;
      frameCount = header.FrameCount;
    }
    /// <summary>
    /// All bitmap sizes are registered before Arrange, so page indices and UVs are final before any
    /// shape tag asks for them.
    /// </summary>
    bool InitializeAtlasTree()
    {
      atlasTree = new TextureAtlasBinaryTree(kAtlasMaxWidth, kAtlasMaxHeight, kAtlasBorderInset);
      compiledSwf.AddBitmapSizes(atlasTree);
      atlasTree.Arrange();
      isCustomMaterialSupported = compiledSwf.TextFieldsCount > 0;
      if (atlasTree.Pages.Count == 0 && !isCustomMaterialSupported)
      {
        Debug.LogWarning("No materials in SWF with key " + key);
        return false;
      }
      return true;
    }
    /// <summary>
    /// Four bytes per pixel to match RGBA32 in PrepareTextures, e.g. a 1024x512 page takes
    /// 2,097,152 bytes.
    /// </summary>
    void PrepareMaterialsAndTextureBuffers()
    {
      materialCount = atlasTree.Pages.Count;
      textureBuffers = new byte[materialCount][];
      allocatedMaterials = new Material[3 * materialCount];
      int materialIndex = 0;
      for (int i = 0; i != materialCount; ++i)
      {
        TextureAtlasBinaryTree.Page page = atlasTree.Pages[i];
        int size = page.width * page.height;
        textureBuffers[i] = new byte[4 * size];
        Material mat = new Material(Cache.Instance.DefaultShader);
        Material mult = new Material(Cache.Instance.ColorMultShader);
        Material add = new Material(Cache.Instance.ColorAddShader);

        mat.hideFlags = HideFlags.DontSave;
        mult.hideFlags = HideFlags.DontSave;
        add.hideFlags = HideFlags.DontSave;

        allocatedMaterials[materialIndex++] = mat;
        allocatedMaterials[materialIndex++] = mult;
        allocatedMaterials[materialIndex++] = add;
      }
    }

    /// <summary>
    /// allColoredPlacements holds one depth slot array per frame. Tags between two ShowFrame tags
    /// write into the current frame's slots, and ShowFrame then carries over untouched slots,
    /// builds submesh runs and starts the next frame.
    /// </summary>
    void ReadDataFromSWF(bool isAlphaTestEnabled)
    {
      List<ISwfTag> tags = compiledSwf.Tags;
      int frame = 0;
      List<Label> labelsList = new List<Label>();
      Dictionary<int, Shape> allShapes = new Dictionary<int, Shape>();
      Placement emptyPlacement = new Placement();
      Placement[][] allColoredPlacements = new Placement[frameCount][];
      Vector2 customTextureMaxSize = Vector2.zero;
      placementGrid = new Placement[frameCount][];
      totalDepth = compiledSwf.MaxDepth;
      labels = new Dictionary<string, Label>();
      verticeCountPerFrameAndMaterial = new List<int>[frameCount];
      materialsPerFrame = new Material[frameCount][];
      hardestShaderPerFrame = new CurrentShader[frameCount];
      hardestShader = CurrentShader.Default;
      // For example, 3 pages with text fields give 5 slots: 0 to 2 for pages and 3 to 4 for custom
      // textures.
      alphaBuffers = isAlphaTestEnabled ? new AlphaBuffer[materialCount + (isCustomMaterialSupported ? 2 : 0)] : null;
      // Only frame 0's slots are allocated here; each ShowFrame allocates the next frame's slots,
      // except after the last frame.
      allColoredPlacements[0] = new Placement[totalDepth];
      foreach (ISwfTag tag in tags)
      {
        switch (tag.TagType)
        {
          case TagType.ShowFrame:
            // In a frame's slots, null means untouched since the previous frame, so that placement
            // is copied; the emptyPlacement sentinel means removed, so the slot is cleared.
            Placement[] placements = allColoredPlacements[frame];
            int placementCount = 0;
            if (frame > 0)
            {
              // True when the frame being closed starts the latest label; no interpolation target
              // is set across that boundary.
              bool droppingFrames = labelsList.Count > 0 && frame == labelsList[labelsList.Count - 1].OriginFrame;
              Placement[] lastFrameplacements = allColoredPlacements[frame - 1];
              for (int i = 0; i != totalDepth; ++i)
              {
                Placement placement = placements[i];
                Placement lastPlacement = lastFrameplacements[i];
                if (placement == null)
                {
                  if (lastPlacement != null)
                  {
                    Placement copyPlacement = lastPlacement.GetCopy();
                    placements[i] = copyPlacement;
                    if (copyPlacement.shape.quadsCount > 0)
                    {
                      ++placementCount;
                    }
                  }
                }
                else
                {
                  if (placement == emptyPlacement)
                  {
                    placements[i] = null;
                  }
                  else
                  {
                    // When the same shape moves, the previous frame's placement gets this matrix
                    // as its lerp target, so frameLerp can blend between the two frames.
                    if (lastPlacement != null && !droppingFrames && lastPlacement.shape == placement.shape && lastPlacement.matrix != placement.matrix)
                    {
                      lastPlacement.SetLerpMatrix(placement.matrix);
                    }
                    if (placement.shape.quadsCount > 0)
                    {
                      ++placementCount;
                    }
                  }
                }
              }
            }
            else
            {
              for (int i = 0; i != totalDepth; ++i)
              {
                Placement placement = placements[i];
                if (placement != null && placement.shape.quadsCount > 0)
                {
                  ++placementCount;
                }
              }
            }
            // Consecutive quads on the same atlas page merge into one submesh run, and a page
            // change starts a new run even if that page appeared earlier. For example, quads on
            // pages 0,0,1,0 give runs [0,1,0] with counts [12,6,6]. Each run takes the hardest
            // shader of the placements inside it.
            int quadsCount = 0;
            if (placementCount > 0)
            {
              Placement[] allPlacements = new Placement[placementCount];
              placementGrid[frame] = allPlacements;
              int index = 0;
              int prevMatIndex = -1;
              List<int> indecesList = new List<int>(materialCount);
              List<int> vertCounts = new List<int>(materialCount);
              List<CurrentShader> currentShaders = new List<CurrentShader>(materialCount);
              CurrentShader hardestShaderInFrame = CurrentShader.Default;
              for (int i = 0; i != totalDepth; ++i)
              {
                Placement placement = placements[i];
                if (placement != null)
                {
                  Shape shape = placement.shape;
                  int shapeQuads = shape.quadsCount;
                  if (shapeQuads > 0)
                  {
                    allPlacements[index++] = placement;
                    placement.CalculateDefaultMesh();
                    if (shape.isCustomTextureShape)
                    {
                      Vector2 placementSize = placement.DefaultSizeXY();
                      if (placementSize.x > customTextureMaxSize.x)
                      {
                        customTextureMaxSize.x = placementSize.x;
                      }
                      if (placementSize.y > customTextureMaxSize.y)
                      {
                        customTextureMaxSize.y = placementSize.y;
                      }
                    }
                    CurrentShader curShader = placement.currentShader;
                    if (curShader > hardestShaderInFrame)
                    {
                      hardestShaderInFrame = curShader;
                    }
                    for (int j = 0; j != shapeQuads; ++j)
                    {
                      var mat = shape.materialIndex[j];
                      if (mat != prevMatIndex)
                      {
                        indecesList.Add(mat);
                        vertCounts.Add(6);

                        currentShaders.Add(curShader);
                        prevMatIndex = mat;
                      }
                      else
                      {
                        int vIndex = vertCounts.Count - 1;
                        vertCounts[vIndex] += 6;
                        if (currentShaders[vIndex] < curShader)
                        {
                          currentShaders[vIndex] = curShader;
                        }
                      }
                    }
                    quadsCount += shapeQuads;
                  }
                }
              }
              int indecesCount = indecesList.Count;
              Material[] mats = new Material[indecesCount];
              for (int i = 0; i != indecesCount; ++i)
              {
                int materialIndex = indecesList[i];
                // Index materialCount is the text-field slot and stays null, to be filled by a
                // custom material.
                if (materialIndex < materialCount)
                {
                  // For example, page 1 with ColorMult picks allocatedMaterials[4].
                  mats[i] = allocatedMaterials[3 * materialIndex + (int)(currentShaders[i])];
                }
              }
              materialsPerFrame[frame] = mats;
              verticeCountPerFrameAndMaterial[frame] = vertCounts;
              hardestShaderPerFrame[frame] = hardestShaderInFrame;
              if (hardestShaderInFrame > hardestShader)
              {
                hardestShader = hardestShaderInFrame;
              }
              if (maxMaterialsCount < indecesCount)
              {
                maxMaterialsCount = indecesCount;
              }
            }
            if (quadsCount > maxQuadsCount)
            {
              maxQuadsCount = quadsCount;
            }
            // Advances to the next frame and allocates its slots, unless this was the last frame.
            if (++frame != frameCount)
            {
              allColoredPlacements[frame] = new Placement[totalDepth];
            }
            break;
          case TagType.FrameLabel:
            // Closes the previous label at the frame before this one and stores the largest custom
            // texture size seen since that label began; the accumulator then restarts for the new
            // label.
            if (labelsList.Count > 0)
            {
              Label oldLabel = labelsList.Last();
              oldLabel.LastFrame = frame - 1;
              oldLabel.IsOneFrameLabel = oldLabel.LastFrame == oldLabel.OriginFrame;
              oldLabel.CustomTextureMaxSize = customTextureMaxSize;
            }
            Label label = new Label();
            label.OriginFrame = frame;
            label.Name = ((FrameLabelTag)tag).TargetName;
            customTextureMaxSize = Vector2.zero;
            labelsList.Add(label);
            labels[label.Name] = label;
            break;
          case TagType.PlaceObject:
          case TagType.PlaceObject2:
          case TagType.PlaceObject3:
          {
            PlaceObjectTag placeObjectTag = tag as PlaceObjectTag;
            // Depth is 1 indexed in the SWF, and the slots are 0 indexed.
            int depth = placeObjectTag.Depth - 1; // Depth is 1 indexed in .swf
            Placement placement = new Placement();
            Placement lastPlacement = frame > 0 ? allColoredPlacements[frame - 1][depth] : null;
            // Fields missing from the tag are inherited from the previous frame's placement at
            // this depth, or default to an empty Shape(0) or the identity matrix. An unknown
            // character also yields Shape(0), which has no quads and is skipped when counting.
            if (placeObjectTag.HasCharacter)
            {
              Shape shape;
              allShapes.TryGetValue(placeObjectTag.Character, out shape);
              if (shape == null)
              {
                placement.shape = new Shape(0);
              }
              else
              {
                placement.shape = shape;
              }
            }
            else
            {
              if (lastPlacement != null)
              {
                placement.shape = lastPlacement.shape;
              }
              else
              {
                placement.shape = new Shape(0);
              }
            }
            if (placeObjectTag.HasMatrix)
            {
              placement.matrix = placeObjectTag.Matrix;
            }
            else
            {
              if (lastPlacement != null)
              {
                placement.matrix = lastPlacement.matrix;
              }
              else
              {
                placement.matrix = Matrix.Identity;
              }
            }
            if (placeObjectTag.HasColorTransform)
            {
              placement.AppyColorTransform(placeObjectTag.ColorTransform);
            }
            else
            {
              // A color transform is inherited only when the tag moves an existing object;
              // otherwise it is reset by AppyColorTransform(null).
              if (placeObjectTag.HasMove && lastPlacement != null)
              {
                placement.CopyColorTransform(lastPlacement);
              }
              else
              {
                placement.AppyColorTransform(null);
              }
            }
            allColoredPlacements[frame][depth] = placement;
            break;
          }
          case TagType.RemoveObject:
          case TagType.RemoveObject2:
            // The sentinel tells ShowFrame to clear this slot instead of carrying the previous
            // placement over.
            allColoredPlacements[frame][(tag as RemoveObject2Tag).Depth - 1] = emptyPlacement;
            break;
          case TagType.DefineShape:
          case TagType.DefineShape2:
          case TagType.DefineShape3:
          case TagType.DefineShape4:
            // Each valid shape becomes one quad. Its page and UVs come from the atlas, and its
            // four corners come from a style change record followed by three straight edges,
            // converted from twips with kMetersInTwip.
            DefineShapeTag defineShapeTag = tag as DefineShapeTag;
            List<DefineShapeTag.ValidShape> taggedShapes = defineShapeTag.ValidShapes;
            int validShapesCount = taggedShapes.Count;
            if (validShapesCount > 0)
            {
              var shape = new Shape(validShapesCount);
              allShapes[defineShapeTag.ShapeId] = shape;
              Vector2[] shapeXY = shape.xy;
              Vector2[] rotatedRectVertices = new Vector2[4]; // Ordered as in swf
              for (int i = 0; i < taggedShapes.Count; ++i)
              {
                var taggedShape = taggedShapes[i];
                TextureAtlasBinaryTree.TextureDefine tds = atlasTree.GetArrangedTextureInfo(taggedShape.bitmapID);
                shape.materialIndex[i] = tds.pageIndex;
                Array.Copy(tds.UV, 0, shape.uv, 4 * i, 4);

                Vector2 bitmapCenter = taggedShape.bitmapMatrix.TransformedPoint(Vector2.zero);
                float placementDistance = float.MaxValue;
                int nearestPointIndex = 0;
                int index = taggedShape.styleIndex;
                var sr = defineShapeTag.Shapes.ShapeRecords[index] as StyleChangedRecord;
                float currX = sr.MoveDeltaX * DefineShapeTag.kMetersInTwip;
                float currY = sr.MoveDeltaY * DefineShapeTag.kMetersInTwip;
                // Reads exactly four corners; the loop breaks at j == 3 before reading another
                // edge record.
                for (int j = 0; ; ++j)
                {
                  var vert = new Vector2(currX, currY);
                  rotatedRectVertices[j] = vert;
                  float distance = Vector2.Distance(bitmapCenter, vert);
                  if (distance < placementDistance)
                  {
                    nearestPointIndex = j;
                    placementDistance = distance;
                  }
                  if (j == 3)
                  {
                    break;
                  }
                  var ser = defineShapeTag.Shapes.ShapeRecords[++index] as StraightEdgeRecord;
                  currX += ser.DeltaX * DefineShapeTag.kMetersInTwip;
                  currY += ser.DeltaY * DefineShapeTag.kMetersInTwip;
                }
                // Rotates the corners so the one nearest the bitmap's transformed origin comes
                // first, matching the UV order; for example, nearest index 2 gives the order
                // 2,3,0,1.
                for (int j = 0; j < 4; ++j)
                {
                  shapeXY[4 * i + j] = rotatedRectVertices[(nearestPointIndex + j) % 4];
                }
              }
            }
            break;
          case TagType.DefineEditText:
          case TagType.DefineText:
          case TagType.DefineText2:
            DefineEditTextTag defineEditTextTag = tag as DefineEditTextTag;
            // A text tag becomes one quad on the custom texture index, with a unit-square UV over
            // the tag's bounds.
            var quadShape = new Shape(1);
            allShapes[(int)defineEditTextTag.CharacterID] = quadShape;
            quadShape.isCustomTextureShape = true;
            quadShape.materialIndex[0] = materialCount; // Set as custom texture material index
            Vector2[] quadShapeUV = quadShape.uv;
            quadShapeUV[0] = Vector2.zero;
            quadShapeUV[1] = new Vector2(1, 0);
            quadShapeUV[2] = new Vector2(1, 1);
            quadShapeUV[3] = new Vector2(0, 1);
            Vector2[] quadShapeXY = quadShape.xy;
            float minVert = DefineShapeTag.kMetersInTwip * defineEditTextTag.Bounds.XMin;
            float maxVert = DefineShapeTag.kMetersInTwip * defineEditTextTag.Bounds.XMax;
            float maxVertY = DefineShapeTag.kMetersInTwip * defineEditTextTag.Bounds.YMin; //  Flip is handled by xy.y *= -1 later
            float minVertY = DefineShapeTag.kMetersInTwip * defineEditTextTag.Bounds.YMax;
            quadShapeXY[0] = new Vector2(minVert, minVertY);
            quadShapeXY[1] = new Vector2(maxVert, minVertY);
            quadShapeXY[2] = new Vector2(maxVert, maxVertY);
            quadShapeXY[3] = new Vector2(minVert, maxVertY);
            break;
          case TagType.DefineBits:
          case TagType.DefineBitsJPEG2:
          case TagType.DefineBitsJPEG3:
          case TagType.DefineBitsLossless:
          case TagType.DefineBitsLossless2:
            // Decodes the bitmap straight into its atlas page buffer at its arranged position,
            // using the page width as the row stride; bitmaps without an atlas entry are skipped.
            BitmapTag bitmapTag = tag as BitmapTag;
            TextureAtlasBinaryTree.TextureDefine bitmapDefine = atlasTree.GetArrangedTextureInfo(bitmapTag.CharacterId);
            if (bitmapDefine != null)
            {
              bitmapTag.LoadBitmap(textureBuffers[bitmapDefine.pageIndex], bitmapDefine.x, bitmapDefine.y, atlasTree.Pages[bitmapDefine.pageIndex].width, bitmapDefine.isRotated);

            }
            break;
          case TagType.DefineSprite:
            break;
          default:
            break;
        }
      }
      // Closes the last label at the final frame, in the same way the FrameLabel case closes
      // earlier ones.
      if (labelsList.Count > 0)
      {
        Label oldLabel = labelsList.Last();
        oldLabel.LastFrame = frame - 1;
        oldLabel.IsOneFrameLabel = oldLabel.LastFrame == oldLabel.OriginFrame;
        oldLabel.CustomTextureMaxSize = customTextureMaxSize;
      }
      // Created last because its arrays are sized from the maxima gathered above.
      renderStruct = new RenderStruct(this);
    }
    /// <summary>
    /// Creates one texture per page and shares it across that page's three materials. The alpha
    /// buffers are built from the raw page buffers at full page size, and their total size is
    /// summed into alphaBufferTotalSize.
    /// </summary>
    void PrepareTextures()
    {
      int mi = 0;
      for (int i = 0; i != materialCount; ++i)
      {
        var page = atlasTree.Pages[i];

        var buffer = textureBuffers[i];
        Texture2D texture = new Texture2D(page.width, page.height, TextureFormat.RGBA32, false);
        texture.wrapMode = TextureWrapMode.Clamp;

        texture.LoadRawTextureData(buffer);
        texture.Apply();
        // Downscaling happens only when CoordinateMult is below 1 and the "resolution" PlayerPrefs
        // string equals "tablet-sd"; for example, a 2048x1024 page with CoordinateMult 0.5 becomes
        // 1024x512.
        if (compiledSwf.CoordinateMult < 1 && PlayerPrefs.GetString("resolution") == "tablet-sd")
        {
          Adjust.CopyAndScale(ref texture, ref texture, (int)(page.width * compiledSwf.CoordinateMult),
            (int)(page.height * compiledSwf.CoordinateMult), false);
          texture.wrapMode = TextureWrapMode.Clamp;
        }

        texture.hideFlags = HideFlags.DontSave;

        for (int j = 0; j != 3; ++j)
        {
          allocatedMaterials[mi++].mainTexture = texture;
        }
        if (alphaBuffers != null)
        {
          AlphaBuffer alphaBuffer = new AlphaBuffer(buffer, page.width, page.height);
          alphaBufferTotalSize += alphaBuffer.Size;
          alphaBuffers[i] = alphaBuffer;
        }
      }
    }
    /// <summary>
    /// Scratch buffers reused for every frame and sized for the busiest one. PrepareArrays resets
    /// the running counters, and each placement's FillData then advances them while writing
    /// vertices, UVs, colors and indices.
    /// </summary>
    internal class RenderStruct
    {
      Data data;

      public int verticeIndex;
      public int originalMaterialIndex;
      public int materialIndex;

      public Vector3[] vertices;
      public Vector2[] uv;
      public Color32[] colorMults;
      public Vector4[] colorAdds;
      public int[][] quadIndices; // Indexes of vertices as quads built in placements
      public int[] quadIndiceIndexes;

      public CurrentShader currentShader;

      public RenderStruct(Data data)
      {
        this.data = data;
        // Six vertices per quad, e.g. a maxQuadsCount of 100 gives 600 vertices.
        int quadVertexCount = data.maxQuadsCount * 6;
        vertices = new Vector3[quadVertexCount];
        uv = new Vector2[quadVertexCount];

        // Color arrays are allocated only when some frame needs them; a frame reads them only when
        // its own shader is not Default, which implies the overall hardest shader is above Default
        // too.
        if (data.hardestShader > 0)
        {
          colorMults = new Color32[quadVertexCount];
          if (data.hardestShader > CurrentShader.ColorMult)
          {
            colorAdds = new Vector4[quadVertexCount];
          }
        }
        quadIndiceIndexes = new int[data.maxMaterialsCount];
      }
      /// <summary>
      /// Needs a non-empty frame, since it reads placements[0]; the callers ensure this by checking
      /// that the frame's materials are not null. quadIndiceIndexes is sized by maxMaterialsCount,
      /// so it covers every frame's run count.
      /// </summary>
      public void PrepareArrays(int frameIndex, float frameLerp, int materialCount)
      {
        Placement[] placements = data.placementGrid[frameIndex]; //   All placements for certain frame
        List<int> vertCounts = data.verticeCountPerFrameAndMaterial[frameIndex];
        verticeIndex = 0;
        quadIndices = new int[materialCount][];
        for (int i = 0; i < materialCount; ++i)
        {
          quadIndiceIndexes[i] = 0;
          quadIndices[i] = new int[vertCounts[i]];
        }
        int numPlacements = placements.Length;
        originalMaterialIndex = placements[0].shape.materialIndex[0];
        materialIndex = 0;
        currentShader = data.hardestShaderPerFrame[frameIndex];

        for (int i = 0; i != numPlacements; ++i)
        {
          placements[i].FillData(this, frameLerp);
        }
      }
    }
  }
}

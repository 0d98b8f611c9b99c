/*
 * Plays labeled animations from cached SWF Data on a MeshFilter/MeshRenderer pair, tracking
 * playback time as 16.16 fixed-point seconds. SetData or Start attaches Data, whose setter retains
 * it while InitData builds the dynamic mesh and optional custom material; the LabelName setter
 * then selects a label and resets time. Each Update adds the frame delta through the private
 * FixedLabelTime setter, which wraps or stops at the label's end, raises OnPlayEnd, and asks Data
 * to refill the mesh for the current frame and interpolation fraction. Custom textures go into a
 * per-player material, and ClearData tears the mesh and material down when Data is replaced or
 * released.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace Braredex.SWF
{
	/*
	 * AnimationPlayer is component can play animations from SWF data.
	 * 
	 */
	
	[AddComponentMenu("SWF/AnimationPlayer")]
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	[ExecuteInEditMode]
	public class AnimationPlayer : MonoBehaviour, IPlayback
	{
		public event Action<AnimationPlayer> OnPlayEnd;
		public event Action<AnimationPlayer> OnPlayStart;
		public event Action DataIsReady = () => {};
		
		/// <summary>
		/// Scale for fixed-point time: one second is 65536 units, so 0.5 s becomes 32768.
		/// </summary>
		const float kFixed = 65536f;
		
		Material customMaterial;
		MaterialPropertyBlock mpb;

		#region "Public Editor Properties"
		[HideInInspector]
		[SerializeField]
		float opacity = 1f;
		
		[HideInInspector]
		[SerializeField]
		bool isLooped = true;
		
		[HideInInspector]
		[SerializeField]
		bool isPlaying = true;
		
		[HideInInspector]
		public bool IgnoreTimeScale;
		
		[SerializeField]
		[HideInInspector]
		bool shouldUpdateOnHide = true;
		#endregion

		#region "Private Editor Properties"
		[HideInInspector]
		[SerializeField]
		FileAsset fileAsset;
			
		/// <summary>
		/// Lets the first frame after new data be drawn even when the renderer is hidden and
		/// shouldUpdateOnHide is off.
		/// </summary>
		bool isFirstMesh = true;
		#endregion

		/// <summary>
		/// Label currently played; null until a valid LabelName is assigned, and Update does
		/// nothing while it is null.
		/// </summary>
		Label label;
		
		[SerializeField]
		[HideInInspector]
		string labelName;
		
		Data data;

		/// <summary>
		/// Length of one frame in fixed units, set in InitData: at 30 fps, (int)(65536 / 30) =
		/// 2184.
		/// </summary>
		int fixedTimePerFrame;
		/// <summary>
		/// Time elapsed within the current label in fixed units; the FixedLabelTime setter keeps it
		/// below fixedLabelDuration.
		/// </summary>
		int fixedLabelTime;
		/// <summary>
		/// Frame length times the label's frame count, e.g. 2184 × 10 = 21840 for a ten-frame label
		/// at 30 fps.
		/// </summary>
		int fixedLabelDuration;
		/// <summary>
		/// Absolute frame last sent to FillMeshAndMaterials; -1 forces the next time change to
		/// rebuild mesh and materials, and CheckCollision returns false while it is -1.
		/// </summary>
		int lastFrameIndex;

		//Cache
		MeshFilter meshFilter;
		MeshRenderer meshRenderer;
		Mesh mesh;

		/// <summary>
		/// Puts a texture into the front (main texture) or back (_Back) slot of the per-player
		/// material; assigning the slot's current texture does nothing, and data without custom
		/// material support only logs a warning.
		/// </summary>
		void SetCustomTexture(Texture texture, bool isFront)
		{
			Texture oldTexture = isFront? CustomTextureFront : CustomTextureBack;
			if (oldTexture != texture)
			{
				if (data != null && !data.IsCustomMaterialSupported)
				{
					Debug.LogWarning ("Custom material is not supported in swf " + data.Key);
					return;
				}

				//shader updating
				if (Cache.IsExist)
				{
					// The invisible shader is used only while both slots are empty, so clearing
					// one slot keeps the text shader if the other still holds a texture.
					Texture otherTexture = isFront ? this.CustomTextureBack : this.CustomTextureFront;
					customMaterial.shader =
						texture == null && otherTexture == null ?
						Cache.Instance.InvisibleShader : Cache.Instance.TextShader;
				}

				if (isFront)
				{
					// The slot's alpha buffer is dropped, so CheckCollision ignores it until a new
					// one is assigned.
					this.CustomTextureAlphaBufferFront = null;
					customMaterial.mainTexture = texture;
				}
				else 
				{
					this.CustomTextureAlphaBufferBack = null;
					customMaterial.SetTexture("_Back", texture);
				}
				
				// Resetting lastFrameIndex makes the next render call FillMeshAndMaterials;
				// nudging fixedLabelTime by one unit makes a later assignment of the old time
				// differ from the stored value, so the FixedLabelTime setter does not skip it.
				lastFrameIndex = -1;

				fixedLabelTime += 1;
			}
		}


		#region "Public Properties"
		/// <summary>
		/// It's just override Material.mainTexture on his own Material
		/// </summary>
		public Texture CustomTextureFront
		{
			get { return customMaterial != null ? customMaterial.mainTexture : null; }
			set{ SetCustomTexture (value, true);}
		}
		
		/// <summary>
		/// Available texture slot for second dynamic texture. 
		/// It's support only if texture is available in swf data
		/// </summary>
		public Texture CustomTextureBack
		{
			// Reports a back texture only while the text shader is active, since SetCustomTexture
			// switches to the invisible shader when both slots are empty.
			get { return customMaterial != null && customMaterial.shader == Cache.Instance.TextShader ? customMaterial.GetTexture ("_Back") : null;}
			set{ SetCustomTexture (value, false);}
		}
		public AlphaBuffer CustomTextureAlphaBufferFront{ get; set; }
		public AlphaBuffer CustomTextureAlphaBufferBack{ get; set; }
		public Vector2 CutomTextureMaxSize
		{
			get
			{
				// Uses the serialized label name, so the size is zero until a label has been
				// chosen.
				if (string.IsNullOrEmpty(labelName))
				{
					Debug.LogWarning (string.Format ("Trying to get custom texture size for empty labelName"));
					return Vector2.zero;
				}
				return GetCustomTextureMaxSize (labelName);
			}
		}
		
		
		/// <summary>
		/// Return the best size of texture for slot. Texture can be with other size, but player will scale him with this size.
		/// Returns max size from swf file for all frames
		/// </summary>
		/// <returns>The texture size.</returns>
		/// <param name="labelName">Name of the label.</param>
		public Vector2 GetCustomTextureMaxSize (string labelName)
		{
			Vector2 maxSize = Vector2.zero;
			
			if (data == null)
			{
				return maxSize;
			}
			
			Label label;
			if (data.Labels.TryGetValue(labelName, out label))
			{
				maxSize = label.CustomTextureMaxSize;
			}
			else
			{
				Debug.Log("No label '" + labelName + "' in SWF with key '" + data.Key +  "'");
			}

			return maxSize;
		}


		MaterialPropertyBlock MaterialPropertyBlock
		{
			get 
			{
				// Created on first use and seeded with the current opacity so the block matches
				// the serialized value.
				if (mpb == null)
				{
					mpb = new MaterialPropertyBlock();
					mpb.AddFloat("_Opacity", opacity);
				}

				return mpb;
			}
		}

		public float Opacity
		{
			get{ return opacity;}
			set
			{
				// Clamped to [0, 1], e.g. 1.5 becomes 1 and -0.2 becomes 0; the block is pushed to
				// the renderer only when the value actually changes.
				value = Mathf.Min (Mathf.Max (0f, value), 1f);
				if (opacity != value)
				{
					opacity = value;
					MaterialPropertyBlock.SetFloat("_Opacity", opacity);
					GetMeshRenderer().SetPropertyBlock(mpb);
				}
			}
		}
		
		public bool IsLooped
		{
			get{ return isLooped;}
			set
			{
				isLooped = value;
			}
		}

		public bool IsPlaying
		{
			get{ return isPlaying;}
			set
			{
				isPlaying = value;
			}
		}

		public bool ShouldUpdateOnHide
		{
			get{ return shouldUpdateOnHide;}
			set
			{
				shouldUpdateOnHide = value;
			}
		}
	
		public bool IsVisible
		{
			set
			{
				if (meshRenderer == null)
				{
					meshRenderer = this.GetComponent<MeshRenderer>();
				}
				meshRenderer.enabled = value;
				// Disabling the component as well stops Update, so a hidden player does not
				// advance its time.
				this.enabled = value; //исчем Update контроллера при невидимости
			}
			get
			{
				if (meshRenderer == null)
				{
					meshRenderer = this.GetComponent<MeshRenderer>();
				}
				return meshRenderer.enabled;
			}
		}
		
		public float LabelTime
		{
			// Converts fixed units to seconds; the setter goes through FixedLabelTime, so it
			// wraps, stops or fires OnPlayEnd like normal playback.
			get{ return fixedLabelTime / kFixed;}
			set{ FixedLabelTime = (int)(value * kFixed);}
		}
		
		public int LabelFrame
		{
			// Integer division gives the frame within the label, e.g. 10928 / 2184 = 5 at 30 fps.
			get{ return fixedLabelTime / fixedTimePerFrame;}
			set{ FixedLabelTime = value * fixedTimePerFrame;}
		}

		public string SortingLayerName
		{
			set
			{ 
				GetMeshRenderer().sortingLayerName = value;
			}
			get
			{
				return GetMeshRenderer().sortingLayerName;
			}
		}
		
		public int SortingOrder
		{
			set
			{
				GetMeshRenderer().sortingOrder = value;
			}
			get
			{
				return GetMeshRenderer().sortingOrder;
			}
		}
		#endregion

		
		#region "Public Methods"
		/// <summary>
		///  get current timeLabel duration;
		/// </summary>
		/// <returns>duration in seconds</returns>
		public float GetLabelDuration(string labelName = null)
		{
			// Without a name returns the current label's length; with a name computes frames
			// divided by frame rate, e.g. 10 frames at 30 fps is about 0.333 s, and 0 for an
			// unknown label.
			if (labelName == null)
			{
				return fixedLabelDuration / kFixed;
			}
			else 
			{
				Label newLabel;
				data.Labels.TryGetValue (labelName, out newLabel);
				return newLabel != null ? ((1f/data.FrameRate)*newLabel.FrameCount) : 0f;
			}
		}

		public void Rewind(bool isForwardDirection)
		{
			// Forward sets time to exactly the duration: a looped label wraps to 0 and fires
			// OnPlayEnd once, while a non-looped one clamps to its last unit, stops and fires
			// OnPlayEnd.
			this.FixedLabelTime = isForwardDirection ? fixedLabelDuration : 0;
		}
		
		public void RewindRandom()
		{
			// Integer Random.Range excludes its maximum, so the time lands in [0, duration).
			this.FixedLabelTime = UnityEngine.Random.Range (0, fixedLabelDuration);
		}
		
		/// <summary>
		/// Останавливает воспроизведение
		/// </summary>
		public void Pause()
		{
			this.isPlaying = false;
		}

		/// <summary>
		/// Остановка воспроизведения и перемотка
		/// </summary>
		public void Stop()
		{
			// Unlike Pause, rewinds to the label start, which also redraws the first frame.
			FixedLabelTime = 0;
			this.isPlaying = false;
		}
		
		/// <summary>
		/// Включаем воспроизведение
		/// </summary>
		public void Play()
		{
			isPlaying = true;
			// OnPlayStart fires on every call, even when already playing.
			if (OnPlayStart != null)
				OnPlayStart(this);
		}

		public void Play(string newLabel, bool isLoop = false)
		{
			// The label resets time to 0 only when it differs from the current one, so replaying a
			// finished non-looped label ends again on the next Update unless it is rewound first.
			this.LabelName = newLabel;
			this.IsLooped = isLoop;
			Play ();
		}

		/// <summary>
		/// Воспроизводит метку label без повторений. Можно использовать вместо анимаций
		/// </summary>
		/// <param name="newLabel"></param>
		public IEnumerator PlayWithWait(string newLabel)
		{
			this.LabelName = newLabel;
			this.IsLooped = false;
			Play ();
			
			// isPlaying turns false when a non-looped label reaches its end in FixedLabelTime, or
			// through Pause or Stop; the caller then resumes only after the current frame finishes
			// rendering.
			while (IsPlaying)
			{
				yield return null;
			}
			yield return new WaitForEndOfFrame();
		}
		#endregion
		
		
		#region "Getters && Setters"
		/// <summary>
		/// Только для вычисления hashcode а
		/// </summary>
		public FileAsset FileAsset
		{
			get { return fileAsset;}
		}

		//Только для вычисления хешкода на билде
		internal Label Label
		{
			get {return this.label;}
		}
		
		/// <summary>
		/// текущего лейблен
		/// </summary>
		/// <value>The name of the cur label.</value>
		public string LabelName
		{
			get
			{
				return labelName;
			}
			set
			{
				// Does nothing while no data is attached; null picks the first entry of
				// data.AllLabels.
				if (data != null)
				{
					if (value == null)
					{
						value = data.AllLabels[0];	
					}

					if (labelName != value)
					{
						// TryGetValue writes straight into the label field, so an unknown name
						// leaves it null when the exception is thrown.
						data.Labels.TryGetValue(value, out this.label);
						if (label != null)
						{
							this.labelName = value;
							fixedLabelDuration = fixedTimePerFrame * label.FrameCount;
							// int.MaxValue guarantees the following assignment of 0 differs from
							// the stored time, so the setter runs and, with lastFrameIndex at -1,
							// rebuilds the mesh for the label's first frame.
							fixedLabelTime = int.MaxValue;
							lastFrameIndex = -1;
							this.FixedLabelTime = 0;
						}
						else
						{
							// The message names the object and up to two ancestors to locate the
							// player in the hierarchy.
							StringBuilder strBuilder = new StringBuilder();
							strBuilder.Append("Current swf has no label with name:");
							strBuilder.Append(value);
							strBuilder.Append("|");
							strBuilder.AppendLine();
							strBuilder.AppendLine(this.gameObject.name);
							if (this.transform.parent != null)
							{
								strBuilder.AppendLine(this.transform.parent.gameObject.name);
								if (this.transform.parent.parent != null)
								{
									strBuilder.AppendLine(this.transform.parent.parent.gameObject.name);
								}
							}
							throw new SwfExeption (strBuilder.ToString ());
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Данные SWF файла.
		/// </summary>
		public Data Data
		{
			get{ return data;}
			private set
			{
				// The old data is released and the mesh and material torn down before switching;
				// the new data is retained after InitData, so a player holds one reference to its
				// current data.
				if (data != value)
				{
					if (data != null)
					{
						data.ReleaseReference();
						ClearData ();
					}
					
					data = value;
					
					if (data != null)
					{
						InitData ();
						data.RetainReference();
					}
				}
			}
		}
		#endregion

		#region "Public"
		public void SetData(FileAsset newFileAsset, string newLabel)
		{
			// Runs only when the asset changes; the label is applied after Data so LabelName can
			// look it up, and DataIsReady fires once data is in place.
			if (fileAsset != newFileAsset)
			{
				if (fileAsset != null)
				{
					this.Data = null;
				}

				fileAsset = newFileAsset;

				if (fileAsset != null)
				{
					this.Data = fileAsset.Data;
					this.LabelName = newLabel;
					if (DataIsReady != null)
					{
						DataIsReady();
					}
				}
			}
		}

		public void SetData(string dataKey, string currentLabel = null)
		{
			// Clearing labelName first makes the LabelName setter treat currentLabel as new even
			// if it matches the old name; an unknown key leaves Data null and the label unset.
			fileAsset = null;
			this.labelName = null;
			this.Data = Cache.Instance.GetSWFData (dataKey);
			this.LabelName = currentLabel;

			if (DataIsReady != null)
			{
				DataIsReady();
			}
		}
		#endregion

		#region "Private Methods"
		MeshRenderer GetMeshRenderer()
		{
			// Renderer setup happens only on the first fetch: no shadows, probes or reflections,
			// and the default sorting layer and order.
			if (meshRenderer == null)
			{
				meshRenderer = this.GetComponent<MeshRenderer>();
				meshRenderer.receiveShadows = false;
				meshRenderer.useLightProbes = false;
				meshRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
				meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
				meshRenderer.sortingOrder = 0;
				meshRenderer.sortingLayerName = "Default";
			}

			return meshRenderer;
		}

		#endregion


		void Start()
		{
			// Fields are cleared before SetData because it returns early when the asset is
			// unchanged; this makes the serialized asset and label actually load.
			if (fileAsset != null)
			{
				FileAsset tmpFileAsset = this.fileAsset;
				string tmpLabelName = this.labelName;
				this.fileAsset = null;
				this.labelName = null;
				
				SetData(tmpFileAsset, tmpLabelName);
			}
		}

		void Update ()
		{
			if (isPlaying && label != null)
			{
				// The delta is converted to fixed units, e.g. 1/60 s gives (int)(65536 / 60) =
				// 1092.
				float deltaTime = IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				FixedLabelTime = fixedLabelTime + (int)(kFixed * deltaTime);
			}
		}

		void OnDestroy()
		{
			// Skipped without a live Cache, so destruction does not create one through
			// Cache.Instance.
			if (Cache.IsExist)
			{
				this.Data = null;
			}
		}

		void InitData()
		{
			GetMeshRenderer();
			// The custom material starts on the invisible shader until a custom texture is set.
			if (this.customMaterial == null && data.IsCustomMaterialSupported)
			{
				customMaterial = new Material(Cache.Instance.InvisibleShader);
				customMaterial.hideFlags = HideFlags.DontSave;
			}

			// LabelName derives the label duration from this value, so it must be set before any
			// label is chosen.
			fixedTimePerFrame = (int)(kFixed / data.FrameRate);

			if (meshFilter == null)
			{
				meshFilter = GetComponent<MeshFilter>();
			}

			if (mesh == null)
			{
				mesh = new Mesh();
				// Not saved with the scene, and marked dynamic because it is refilled as frames
				// change.
				mesh.hideFlags = HideFlags.DontSave;
			}
			mesh.MarkDynamic();

			meshFilter.mesh = mesh;
		}

		void ClearData()
		{
			// Textures are cleared while customMaterial still exists, since SetCustomTexture
			// writes to it.
			CustomTextureFront = null;
			CustomTextureBack = null;
			
			if (meshFilter != null)
			{
				meshFilter.mesh = null;
			}

			if (meshRenderer != null)
			{
				meshRenderer.material = null;
			}

			if (mesh != null)
			{
				DestroyImmediate(mesh);
				mesh = null;
			}

			if (customMaterial != null)
			{
				DestroyImmediate(customMaterial, true);
				customMaterial = null;
			}

			this.label = null;
			this.labelName = null;
			
			// The next data's first frame is drawn regardless of visibility.
			isFirstMesh = true;
		}
		
		/// <summary>
		/// Since data is stored in cache, store it in file would be duplicate
		/// </summary>
		internal void PrepareForSerialization()
		{
			// labelName is kept across Data = null, which would clear it, so Start can later
			// reload data from the still-set fileAsset and this label.
			string label = this.labelName;
			this.Data = null;
			this.labelName = label;
		}

		int FixedLabelTime
		{
			set
			{
				if (fixedLabelTime != value)
				{
					fixedLabelTime = value;

					// loopCount counts whole label lengths passed, e.g. 32768 / 21840 = 1 for 0.5
					// s into a ten-frame label at 30 fps.
					int loopCount = fixedLabelTime / fixedLabelDuration;
					if (loopCount > 0)
					{
						if (isLooped)
						{
							// Looping keeps the remainder, 32768 % 21840 = 10928, and fires
							// OnPlayEnd once per wrapped loop, so a delta spanning two lengths
							// fires it twice.
							fixedLabelTime = fixedLabelTime % fixedLabelDuration;

							if (OnPlayEnd != null)
							{
								while (loopCount-- != 0)
								{
									OnPlayEnd(this);
								}
							}
						}
						else
						{
							// A non-looped label parks on its last fixed unit so it keeps showing
							// the final frame.
							fixedLabelTime = fixedLabelDuration - 1;
							isPlaying = false; //автомат в стоп

							if (OnPlayEnd != null)
							{
								OnPlayEnd(this);
							}
						}
					}

					// Hidden renderers skip mesh work unless shouldUpdateOnHide is set or this is
					// the first mesh for the data.
					if (shouldUpdateOnHide || isFirstMesh || meshRenderer.isVisible)
					{
						isFirstMesh = false;
						// Absolute frame is the label start plus whole frames elapsed; lerp is the
						// fraction into that frame, e.g. 10928 gives offset 5 and lerp 8 / 2184 ≈
						// 0.004.
						int frame = label.OriginFrame + fixedLabelTime / fixedTimePerFrame;
						float lerp = (fixedLabelTime % fixedTimePerFrame) / (float)fixedTimePerFrame;

						// Within the same frame only the interpolated vertices are refilled, and
						// one-frame labels skip even that.
						if (frame == lastFrameIndex)
						{	//первый кадр. меш уже заполнен. обновляем только крайние вершины для конвертного кадра
							if (!label.IsOneFrameLabel)
							{	//Для статических меток меши не апдейтим по времени
								data.FillMesh(mesh, lastFrameIndex, lerp);
							}
						}
						else
						{
							// A frame change refills mesh and materials together and records the
							// frame for the same-frame path and CheckCollision.
							data.FillMeshAndMaterials(mesh, meshRenderer, customMaterial, frame, lerp);
							lastFrameIndex = frame;
						}
					}
				}	
			}
		}

		public bool CheckCollision(Vector3 worldPosition)
		{
			// Hit testing runs in local space against the last rendered frame, including the
			// custom texture alpha buffers.
			Vector3 localPosition = this.transform.InverseTransformPoint(worldPosition);
			if (data != null && lastFrameIndex != -1)
			{
				return data.CheckCollision(localPosition, lastFrameIndex, CustomTextureAlphaBufferFront, CustomTextureAlphaBufferBack);
			}
			return false;
		}

		public Rect ContentRect
		{
			get
			{
				return data != null ? data.ContentRectForLabel (labelName) : new Rect();
			}
		}

		public Rect ContentRectGlobal
		{
			get
			{
				Rect rect = ContentRect;
				// Offsets by world position only; rotation and scale are not applied.
				rect.xMin += this.transform.position.x;
				rect.yMin += this.transform.position.y;
				rect.xMax += this.transform.position.x;
				rect.yMax += this.transform.position.y;

				return rect;
			}
		}

		public Rect LocalRectGlobal
		{
			get
			{
				Rect rect = ContentRect;
				// Same as ContentRectGlobal but offset by the local position, that is, relative to
				// the parent.
				rect.xMin += this.transform.localPosition.x;
				rect.yMin += this.transform.localPosition.y;
				rect.xMax += this.transform.localPosition.x;
				rect.yMax += this.transform.localPosition.y;
				
				return rect;
			}
		}

		public Vector2 ContentSize
		{
			get
			{
				return new Vector2(data.FrameWidth, data.FrameHeight);
			}
		}
	}
}

/// <summary>
/// Thrown by the LabelName setter when the requested label is missing from the data.
/// </summary>
public class SwfExeption : Exception 
{
	public SwfExeption (string message) : base (message)
	{
	}
}

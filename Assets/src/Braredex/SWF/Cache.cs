/*
 * Keeps one Data per string key in a single persistent component, along with shaders loaded lazily
 * from Resources. The AddSWFData variants parse bytes or a file into Data, return the existing
 * entry on a key hit, cache only valid results and can retain a reference for the caller.
 * ReferenceCount drives cleanup: ClearUnusedData destroys materials and drops entries nobody
 * retains, and OnDestroy detaches every AnimationPlayer before destroying all cached materials.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Braredex.SWF
{
	/// <summary>
	/// Кеш поиследней инициализации. АссетБандл кеш ведется отдельно
	/// </summary>
	[ExecuteInEditMode]
	[AddComponentMenu("SWF/Cache")]
	public class Cache : MonoBehaviour
	{
		/// <summary>
		/// Key to parsed data; entries are added only after a Data reports IsValid.
		/// </summary>
		internal Dictionary<string, Data> cachedData = new Dictionary<string, Data>();

		Shader invisibleShader;
		public Shader InvisibleShader
		{
			get
			{
				// Each shader is loaded from Resources on first access and reloaded if the
				// reference becomes null.
				if (invisibleShader == null)
				{
					invisibleShader = Resources.Load<Shader>("Invisible");
				}
				return invisibleShader;
			}
		}

		Shader defaultShader;
		public Shader DefaultShader
		{
			get
			{
				if (defaultShader == null)
				{
					defaultShader = Resources.Load<Shader>("PremultipliedAlpha");
				}
				return defaultShader;
			}
		}


		Shader colorMultShader;
		public Shader ColorMultShader
		{
			get
			{
				if (colorMultShader == null)
				{
					colorMultShader = Resources.Load<Shader>("PremultipliedAlpha+ColorMult");
				}
				return colorMultShader;
			}
		}

		Shader colorAddShader;
		public Shader ColorAddShader
		{
			get
			{
				if (colorAddShader == null)
				{
					colorAddShader = Resources.Load<Shader>("PremultipliedAlpha+ColorMult+ColorAdd");
				}
				return colorAddShader;
			}
		}
		
		
		Shader textShader;
		public Shader TextShader
		{
			get
			{
				if (textShader == null)
				{
					textShader = Resources.Load<Shader> ("ColorMult+ColorAdd");
				}
				return textShader;
			}
		}

		static Cache instance = null;
		public static Cache Instance
		{
			get
			{
				if (instance == null)
				{
					// FindObjectsOfTypeAll also returns inactive components, so an existing cache
					// is reused before a new persistent GameObject is created.
					Cache[] finded = Resources.FindObjectsOfTypeAll<Cache>();
					if (finded.Length > 0)
					{
						instance = finded[0];
					}
					else 
					{
						GameObject go = new GameObject ("SWF Cache Handler");
						DontDestroyOnLoad (go);
						instance = go.AddComponent<Cache>();
					}
				}
				return instance;
			}
		}
		
		public static bool IsExist
		{
			get
			{
				// Reads the field without creating a cache, for callers that run during teardown.
				return instance != null;
			}
		}
		
		/// <summary>
		/// Add data for cache. Data created from bytes.
		/// </summary>
		/// <returns>The SW fdata.</returns>
		/// <param name="bytes">Bytes.</param>
		/// <param name="key">key for swf</param>
		/// <param name=" coordinateMult">Coordinate mult.</param>
		/// <param name="alphaTest">If set to <c>true</c> alpha test.</param>
		public Data AddSWFData(byte[] bytes, string key, float coordinateMult = 1f, bool alphaTest = false, bool retain = false)
		{
			if (bytes == null || string.IsNullOrEmpty (key))
			{
				return null;
			}

			// On a key hit the existing data is returned and the bytes and other arguments are
			// ignored; retain adds a reference for the caller.
			if (cachedData.ContainsKey (key))
			{
				if (retain)
				{
					cachedData[key].RetainReference();
				}
				return cachedData[key];
			}
			
			Data data = new Data (bytes, key, coordinateMult, alphaTest, false);
			
			// Invalid data is logged and not cached, so a retry with the same key parses again.
			if (data.IsValid)
			{
				cachedData.Add (key, data);
				if (retain)
				{
					data.RetainReference();
				}
			}
			else
			{
				data = null;
				Debug.Log("Bytes for SWF Data with key " + key + " is not valid.");
			}

			return data;
		}

		public IEnumerator AddSWFDataAsync (byte[] bytes, string key, float coordinateMult = 1f, bool alphaTest = false, bool retain = false)
		{
			if (bytes == null || string.IsNullOrEmpty (key))
			{
				yield break;
			}

			if (cachedData.ContainsKey (key))
			{
				if (retain)
				{
					cachedData[key].RetainReference();
				}
				yield break;
			}
			
			// Unlike the synchronous overload, this passes true as the last argument and then
			// polls IsValid2 once per frame before calling NewTest.
			Data data = new Data (bytes, key, coordinateMult, alphaTest, true);
			
			while (!data.IsValid2)
			{
				yield return null;
			}

			data.NewTest ();

			// The key is checked again because another load may have added it during the wait, and
			// Dictionary.Add would throw on the duplicate.
			if (cachedData.ContainsKey (key))
			{
				if (retain)
				{
					cachedData[key].RetainReference();
				}
				yield break;
			}
			
			// The coroutine yields no Data; callers fetch it with GetSWFData after it finishes.
			if (data.IsValid)
			{
				cachedData.Add (key, data);
				if (retain)
				{
					data.RetainReference();
				}
			}
			else
			{
				data = null;
				Debug.Log ("Bytes for SWF Data with key " + key + " is not valid.");
			}
		}
		
		/// <summary>
		/// Добавляем данные файла в кеш.
		/// </summary>
		/// <returns>SWFData если удалось добавить в кеш.</returns>
		public Data AddSWFData(string filePath, string key = null, float coordinateMult = 1f, bool alphaTest = false, bool retain = false)
		{
			if (string.IsNullOrEmpty (filePath))
			{
				return null;
			}

			// Without a key the path itself becomes the key.
			if (string.IsNullOrEmpty (key))
			{
				key = filePath;
			}

			if (cachedData.ContainsKey (key))
			{
				if (retain)
				{
					cachedData[key].RetainReference();
				}
				return cachedData[key];
			}

			Data data = null;
			if (File.Exists(filePath))
			{
				data = new Data (filePath, key, coordinateMult, alphaTest);

				if (data.IsValid)
				{
					// Indexer assignment, unlike Add, cannot throw on a duplicate key.
					cachedData[key] = data;
					if (retain)
					{
						data.RetainReference();
					}
				}
				else
				{
					data = null;
					Debug.Log ("SWF Data with key " +key + " and path " + filePath + " is not valid.");
				}
			}
			else
			{
				Debug.Log("File for SWF Data with key " + key + " and path " + filePath +" is missed.");
			}
			return data;

		}
		
		/// <returns>null если не нашли.</returns>
		public Data GetSWFData(string key)
		{
			if (string.IsNullOrEmpty (key))
			{
				return null;
			}
			Data data;
			cachedData.TryGetValue (key, out data);
			return data;
		}
		
		
		/// <summary>
		/// Очичает данные у котрых spawfRef == 0 
		/// </summary>
		/// <param name="key">Какие именно. NULL - все</param>
		public void ClearUnusedData(string key = null)
		{
			if (key == null) 
			{ //не используемые данные swfData удаляем.
				// Candidates are gathered first because removing from a Dictionary while
				// enumerating it throws.
				List<KeyValuePair<string, Data> >removeCandidates = new List<KeyValuePair<string, Data> >();
				foreach (KeyValuePair<string, Data> pair in cachedData) 
				{
					if (pair.Value.ReferenceCount <= 0) 
					{
						removeCandidates.Add (pair);
					}
				}

				foreach (KeyValuePair<string, Data> pair in removeCandidates)
				{
					pair.Value.DestroyMaterials();
					cachedData.Remove(pair.Key);
				}
			}
			else 
			{
				Debug.Log("Clear unused data '" + key + "'" );
				Data data = GetSWFData (key);
				// A single key is removed only at a count of exactly zero.
				if (data != null && data.ReferenceCount == 0 ) 
				{
					data.DestroyMaterials();
					cachedData.Remove (key);
				}
			}
		}

		/// <summary>
		/// Очищаем весь кеш.
		/// </summary>
		void ClearAllData()
		{
			if (cachedData.Count > 0)
			{
				// Players drop their data first: PrepareForSerialization sets Data to null,
				// releasing each reference while keeping the label name.
				AnimationPlayer[] players = FindObjectsOfType<AnimationPlayer> ();
				foreach (AnimationPlayer player in players)
				{
					player.PrepareForSerialization();
				}

				foreach (KeyValuePair< string, Data > cache in cachedData) 
				{
					cache.Value.DestroyMaterials();
				}

				cachedData.Clear ();
			}
		}
		
		void OnDestroy() 
		{
			ClearAllData ();
		}
	}
}

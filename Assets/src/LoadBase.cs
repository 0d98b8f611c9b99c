/*
 * Downloads JSON manifests and the media files they list, turns each file into a typed resource by
 * its extension, and keeps it in a per-type cache keyed by file id. Each cached entry is tagged
 * with the context it was loaded under. Callers start a load through the public coroutine
 * wrappers, wait for the callback, and then read items through the getters. listFilesInfos records
 * the FileObjects already loaded so that later loads skip those ids. Clear drops every entry of
 * one context together with its FileObjects, and Stop halts every load running on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class LoadBase : MonoBehaviour, IResourcesLoader
{
    /// <summary>
    /// Lifetime scope a resource is loaded under; Clear removes cache entries by this tag.
    /// </summary>
    public enum ResourceContext
    {
        Cource,
        Level,
        Chapter
    }

    /// <summary>
    /// File types that are never downloaded as standalone resources.
    /// </summary>
    private readonly List<String> fileFilter = new List<string>() { "plist" };
    private readonly Dictionary<string, UnityResource<Sprite>> sprites = new Dictionary<string, UnityResource<Sprite>>();
    private readonly Dictionary<string, TextureFileResource> textures = new Dictionary<string, TextureFileResource>();
    private readonly Dictionary<string, UnityResource<AudioClip>> sounds = new Dictionary<string, UnityResource<AudioClip>>();
    private readonly Dictionary<string, Resource<byte[]>> swfs = new Dictionary<string, Resource<byte[]>>();
    private readonly Dictionary<string, Resource<string>> scenarios = new Dictionary<string, Resource<string>>();
    private readonly Dictionary<string, Resource<byte[]>> paywalls = new Dictionary<string, Resource<byte[]>>();
    private readonly Dictionary<string, Resource<byte[]>> videos = new Dictionary<string, Resource<byte[]>>();
    /// <summary>
    /// Metadata of every file loaded so far. GetFileSpecifications and GetMediaScale read scale and
    /// alphaTest from here, and new loads skip ids already listed.
    /// </summary>
    public List<FileObject> listFilesInfos = new List<FileObject>();
    public Coroutine LoadJsonWithFiles<T>(string jsonUri, Action<T> readJsonEnd, ResourceContext context)
        where T : JsonWithFiles
    {
        return StartCoroutine(cor_LoadJsonWithFiles(jsonUri, readJsonEnd, context));
    }

    public Coroutine LoadJson<T>(string jsonUri, Action<T> readJsonEnd)
    {
        return StartCoroutine(cor_LoadJson(jsonUri, readJsonEnd));
    }

    public Coroutine LoadJson(string jsonUri, Action<byte[]> readJsonEnd)
    {
        return StartCoroutine(cor_LoadJson(jsonUri, readJsonEnd));
    }

    public Coroutine LoadFiles(Dictionary<string, FileObject> files, Action fileLoadingEnd, ResourceContext context)
    {
        return StartCoroutine(cor_LoadFilesOnly(files, fileLoadingEnd, context));
    }

    /// <summary>
    /// Unlike cor_LoadJsonWithFiles, this does not assign the context to the FileObjects it
    /// records.
    /// </summary>
    private IEnumerator cor_LoadFilesOnly(Dictionary<string, FileObject> files, Action fileLoadingEnd, ResourceContext context)
    {
        var list = files.Values.ToList();

        // Drops plist entries and ids recorded by earlier loads, so a file already listed is not
        // downloaded again.
        list.RemoveAll(x => x.type == "plist" || listFilesInfos.Any(y => y.id == x.id));

        yield return StartCoroutine(LoadFiles(list.ToArray(), context));

        // Files are recorded even when their download failed, because LoadFiles only logs the
        // error.
        listFilesInfos.AddRange(list);
        if (fileLoadingEnd != null)
            fileLoadingEnd();
    }

    /// <summary>
    /// Deserializes the response into T with Json.NET and passes it to the callback. On a network
    /// error it logs a warning and the callback never runs.
    /// </summary>
    private IEnumerator cor_LoadJson<T>(string jsonUri, Action<T> readJsonEnd = null)
    {
        var path = PathUtils.GetJsonUrl(jsonUri);

		var www = new WWW(path);
		www.threadPriority = ThreadPriority.High;
		yield return www;

        if (www.error != null)
        {
            Debug.LogWarningStatistics(www.error);
            www.Dispose();
            yield break;
        }

        if (readJsonEnd != null)
        {
            readJsonEnd(JsonConvert.DeserializeObject<T>(www.text));
        }
        www.Dispose();
    }

    /// <summary>
    /// Same as the generic version, but it hands over the raw bytes and logs failures as errors.
    /// </summary>
    private IEnumerator cor_LoadJson(string jsonUri, Action<byte[]> readJsonEnd = null)
    {
        var path = PathUtils.GetJsonUrl(jsonUri);

		var www = new WWW(path);
		www.threadPriority = ThreadPriority.High;
		yield return www;

        if (www.error != null)
        {
            Debug.LogErrorStatistics(www.error);
            www.Dispose();
            yield break;
        }

        if (readJsonEnd != null)
        {
            readJsonEnd(www.bytes);
        }
        www.Dispose();
    }

    /// <summary>
    /// Downloads the manifest, loads the files it lists, tags them with the context, and then calls
    /// back with the manifest.
    /// </summary>
    private IEnumerator cor_LoadJsonWithFiles<T>(string jsonUri, Action<T> readJsonEnd, ResourceContext context)
        where T : JsonWithFiles
    {
        var www = new WWW(PathUtils.GetJsonUrl(jsonUri));
		yield return www;
		if (www.error != null)
        {
			Debug.LogWarningStatistics(www.error);
			www.Dispose();
			yield break;
		}

        var jsonText = www.text;
        // The manifest is parsed here only to read its files. It is parsed again for the callback,
        // so the caller receives separate FileObject instances, not the ones tagged below.
        var list = JsonConvert.DeserializeObject<T>(jsonText).files.Values.ToList();
        list.RemoveAll(x => fileFilter.Contains(x.type) || listFilesInfos.Any(y=>y.id == x.id));
        // Waits until every listed file has been handled before recording them, so the caches are
        // filled by the time readJsonEnd runs.
        yield return StartCoroutine(LoadFiles(list.ToArray(), context));
        
        foreach (var fileObject in list)
        {
            fileObject.context = context;
        }
        listFilesInfos.AddRange(list);
        if (readJsonEnd != null)
        {
            readJsonEnd(JsonConvert.DeserializeObject<T>(jsonText));
        }
        www.Dispose();
    }
    
    /// <summary>
    /// Downloads one file at a time. Entries with a filtered type or an empty md5 are skipped, and
    /// a failed download is logged without stopping the rest.
    /// </summary>
    private IEnumerator LoadFiles(FileObject[] filesPath, ResourceContext context)
	{
        foreach (var item in filesPath)
	    {
			if (fileFilter.Contains(item.type) || String.IsNullOrEmpty(item.md5))
            {
				continue;
			}
			var www = new WWW(PathUtils.GetFilePathToLoad(item));
            www.threadPriority = ThreadPriority.High;
			www.threadPriority = ThreadPriority.Low;
			yield return www;
			if (www.error != null)
            {
				Debug.LogWarningStatistics(www.error);
            }
            else
            {
                AddFileToCache(item, www, context);
            }
            www.Dispose();
        }
	}

    /// <summary>
    /// Returns the cached Lua text for the id, or logs an error and returns null when it is not
    /// cached.
    /// </summary>
    public string GetScenario(string mediaObjectId)
    {
        if (scenarios.ContainsKey(mediaObjectId))
            return scenarios[mediaObjectId].resource;
        Debug.LogErrorStatistics("No scenario with mediaObjectId " + mediaObjectId);
        return null;
    }

    /// <summary>
    /// Unlike GetScenario, a missing clip returns null without logging.
    /// </summary>
    public AudioClip GetAudio(string mediaObjectId)
    {
        if (sounds.ContainsKey(mediaObjectId))
            return sounds[mediaObjectId].resource;
        return null;
    }

    /// <summary>
    /// Hands the cached SWF bytes, with their scale and alphaTest, to the shared SWF cache, and
    /// does nothing for unknown ids. Both values come from listFilesInfos, so the id must be
    /// recorded there too.
    /// </summary>
    public void PutSWFinCache(string mediaObjectId)
    {
        if (swfs.ContainsKey(mediaObjectId))
            Braredex.SWF.Cache.Instance.AddSWFData(
                swfs[mediaObjectId].resource,
                mediaObjectId,
                GetMediaScale(mediaObjectId),
                GetFileSpecifications(mediaObjectId).alphaTest);
    }

    /// <summary>
    /// Coroutine form of PutSWFinCache that waits until the asynchronous add has finished.
    /// </summary>
    public IEnumerator PutSWFinCacheA(string mediaObjectId)
    {
        if (swfs.ContainsKey(mediaObjectId))
        {
            yield return StartCoroutine(Braredex.SWF.Cache.Instance.AddSWFDataAsync(
                swfs[mediaObjectId].resource,
                mediaObjectId,
                GetMediaScale(mediaObjectId),
                GetFileSpecifications(mediaObjectId).alphaTest));
        }
    }

	/// <summary>
	/// Behaves the same as PutSWFinCacheA.
	/// </summary>
	public IEnumerator PutSWFinCacheAsync(string mediaObjectId)
	{
		if (swfs.ContainsKey(mediaObjectId))
		{
            yield return StartCoroutine(Braredex.SWF.Cache.Instance.AddSWFDataAsync(
                swfs[mediaObjectId].resource,
                mediaObjectId,
                GetMediaScale(mediaObjectId),
                GetFileSpecifications(mediaObjectId).alphaTest));
		}
	}
    public TextureFile GetTexture2D(string mediaObjectId)
    {
        if (!textures.ContainsKey(mediaObjectId))
        {
            Debug.LogErrorStatistics("No texture with id: " + mediaObjectId);
            return null;
        }
        return textures[mediaObjectId].resource;
    }


    public byte[] GetPaywallData(string id)
    {
        if (paywalls.ContainsKey(id)) return paywalls[id].resource;
        return null;
    }
    /// <summary>
    /// Empties the paywall video folder and then writes the cached bytes there as PaywallVideo.mp4.
    /// When the id has no video it returns false and touches no files.
    /// </summary>
    public bool WritePaywallVideoTo(string id)
    {
        byte[] videoData = null;
        if (videos.ContainsKey(id)) videoData = videos[id].resource;
        if (videoData == null) return false;

        FileUtils.ClearDirectory(PathUtils.StoragePaywallVideoPath, false);
        File.WriteAllBytes(PathUtils.StoragePaywallVideoPath + "PaywallVideo.mp4", videoData);
        return true;
    }
    public FileObject GetFileSpecifications(string mediaObjectId)// почемуто тут нет plist
    {
        return listFilesInfos.Find(f => f.id == mediaObjectId);
    }
    public bool IsAnimation(string mediaObjectId)
    {
        return swfs.ContainsKey(mediaObjectId);
    }
    /// <summary>
    /// Videos and paywall data are not part of this and stay cached across Clear.
    /// </summary>
    public void Clear(ResourceContext context)
    {
        ClearResourceUnity(sprites, context);
        ClearResourceTexture(textures, context);
        ClearResource(scenarios, context);
        ClearResource(swfs, context);
        ClearResourceUnity(sounds, context);
    }

    /// <summary>
    /// Keys are collected first and removed in a second pass, because a Dictionary cannot be
    /// changed while it is enumerated. Entries with a null resource are removed whatever their
    /// context.
    /// </summary>
    private void ClearResourceTexture(Dictionary<string, TextureFileResource> dictionary, ResourceContext currentContext)
    {
        if (dictionary.Count < 1) return;
        var list = new List<string>();
        foreach (var d in dictionary)
        {
            if (d.Value.context == currentContext || d.Value.resource == null)
            {
                list.Add(d.Key);
            }
        }
        foreach (var l in list)
        {
            var i = l;
            var resource = dictionary[i];
            // Destroys the material and texture immediately, so any TextureFile handed out earlier
            // by GetTexture2D is left referring to destroyed objects.
            resource.Destroy();
            dictionary.Remove(i);
            // FindAll returns a new list, so removing from listFilesInfos inside this loop is
            // allowed. Removing the id lets a later load download the file again.
            foreach (var o in listFilesInfos.FindAll(f => f.id == i))
            {
                listFilesInfos.Remove(o);
            }
        }
    }

    /// <summary>
    /// Plain resources hold managed data only, so they are dropped from the dictionary without
    /// being destroyed.
    /// </summary>
    private void ClearResource<T>(Dictionary<string, Resource<T>> dictionary, ResourceContext currentContext)
    {
        if (dictionary.Count < 1) return;
        var list = new List<string>();
        foreach (var d in dictionary)
        {
            if (d.Value.context == currentContext || d.Value.resource == null)
            {
                list.Add(d.Key);
            }
        }
        foreach (var l in list)
        {
            var i = l;
            dictionary.Remove(i);
            foreach (var o in listFilesInfos.FindAll(f => f.id == i))
            {
                listFilesInfos.Remove(o);
            }
        }
    }

    /// <summary>
    /// Same two-pass removal as ClearResourceTexture, destroying each Unity object immediately.
    /// </summary>
    private void ClearResourceUnity<T>(Dictionary<string, UnityResource<T>> dictionary, ResourceContext currentContext) where T : Object
    {
        if (dictionary.Count < 1) return;
        var list = new List<string>();
        foreach (var d in dictionary)
        {
            if (d.Value.context == currentContext || d.Value.resource == null)
            {
                list.Add(d.Key);
            }
        }
        foreach (var l in list)
        {
            var i = l;
            var resource = dictionary[i];
            resource.Destroy();
            dictionary.Remove(i);
            foreach (var o in listFilesInfos.FindAll(f => f.id == i))
            {
                listFilesInfos.Remove(o);
            }
        }
    }

    /// <summary>
    /// Chooses the cache by file extension. An id already cached for that type keeps its old entry
    /// and the new download is ignored, and unknown types add nothing.
    /// </summary>
    protected void AddFileToCache(FileObject item, WWW www, ResourceContext context)
	{
        switch (item.type)
        {
            case "png":
                if (textures.ContainsKey(item.id))
					return;
                // The 1x1 size is a placeholder because LoadImage resizes the texture to the
                // decoded image. Clamp stops the edge pixels from wrapping when sampled.
                var texture = new Texture2D(1, 1, TextureFormat.ARGB32, false, false);
				texture.LoadImage(www.bytes);
				texture.wrapMode = TextureWrapMode.Clamp;
				texture.Apply();
                // Each texture gets its own material built from the "shader" asset in Resources,
                // with the scale taken from the file's scaleFactor.
                var file = new TextureFile
                {
                    texture2D = texture,
                    material = new Material(Resources.Load<Shader>("shader"))
                    {
                        mainTexture = texture
                    },
                    scale = item.scaleFactor
                };
                textures.Add(item.id, new TextureFileResource(context, file));
                break;

            case "jpg":
                if (textures.ContainsKey(item.id))
                    return;
                // JPEG has no alpha channel, so the texture is created as RGB24.
                var texture2 = new Texture2D(1, 1, TextureFormat.RGB24, false, false);
                texture2.LoadImage(www.bytes);
                texture2.wrapMode = TextureWrapMode.Clamp;
                var file2 = new TextureFile
                {
                    texture2D = texture2,
                    material = new Material(Resources.Load<Shader>("shader"))
                    {
                        mainTexture = texture2
                    },
                    scale = item.scaleFactor
                };
                textures.Add(item.id, new TextureFileResource(context, file2));
                break;

            case "mp3":
                if (sounds.ContainsKey(item.id))
                    return;
                // MP3 data becomes a compressed AudioClip that is not 3D.
                sounds.Add(item.id, new UnityResource<AudioClip>(context, www.GetAudioClipCompressed(false, AudioType.MPEG)));
                break;

            case "mp4"://video
                if (videos.ContainsKey(item.id))
                    return;
                // Video and paywall data are kept as raw bytes. WritePaywallVideoTo and
                // GetPaywallData hand them out.
                var videoFile = new Resource<byte[]>(context, www.bytes);
                videos.Add(item.id, videoFile);
                break;

            case "lua":
                if (scenarios.ContainsKey(item.id))
                    return;
                scenarios.Add(item.id, new Resource<string>(context, www.text));
                break;

            case "swf":
                if (swfs.ContainsKey(item.id))
					return;
                var swfFile = new Resource<byte[]>(context, www.bytes);
                swfs.Add(item.id, swfFile);
                break;

            case "ogg":
                if (sounds.ContainsKey(item.id))
                    return;
                break;

            case "paywall":
                if (paywalls.ContainsKey(item.id))
                    return;

                var paywallFile = new Resource<byte[]>(context, www.bytes);
                paywalls.Add(item.id, paywallFile);
                break;
		}
	}

    /// <summary>
    /// The id must be in listFilesInfos, otherwise Find returns null and reading scaleFactor
    /// throws.
    /// </summary>
    private float GetMediaScale(string mediaId)
    {
        var result = listFilesInfos.Find(f => f.id == mediaId);
        return result.scaleFactor;
    }

    /// <summary>
    /// Stops every coroutine on this component, including loads in progress, whose callbacks then
    /// never run.
    /// </summary>
    public void Stop()
    {
        StopAllCoroutines();
    }
    
    /// <summary>
    /// Pairs a cached value with the context it was loaded under.
    /// </summary>
    private class Resource<T>
    {
        public readonly ResourceContext context;
        public readonly T resource;

        public Resource(ResourceContext context, T resource)
        {
            this.context = context;
            this.resource = resource;
        }
    }
    private class UnityResource<T> : Resource<T> where T : Object
    {
        public UnityResource(ResourceContext context, T resource) : base(context, resource)
        {
        }

        /// <summary>
        /// Passing true allows asset objects to be destroyed as well as scene objects.
        /// </summary>
        public void Destroy()
        {
            DestroyImmediate(resource, true);
        }
    }

    private class TextureFileResource : Resource<TextureFile>
    {
        public TextureFileResource(ResourceContext context, TextureFile resource) : base(context, resource)
        {
        }

        public void Destroy()
        {
            var textureFile = resource;
            textureFile.scale = 0;
            DestroyImmediate(textureFile.material, true);
            DestroyImmediate(textureFile.texture2D, true);

        }
    }
}

/*
 * A coroutine-based resource loader that reads JSON into typed objects, optionally together with
 * the files it lists. Loaded media is then looked up by id as audio, textures, file
 * specifications, scenarios or paywall data. ResourceContext scopes file loading and Clear, and
 * Stop halts the work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IResourcesLoader
{
    Coroutine LoadJsonWithFiles<T>(string jsonUri, Action<T> readJsonEnd, LoadBase.ResourceContext context) where T : JsonWithFiles;


    /// <summary>
    /// Достает картинки из файла + прочие необходимые файлы
    /// </summary>
    Coroutine LoadFiles(Dictionary<string, FileObject> files, Action fileLoadingEnd, LoadBase.ResourceContext context);

    Coroutine LoadJson<T>(string jsonUri, Action<T> readJsonEnd );
    /// <summary>
    /// This non-generic overload hands the callback raw bytes instead of a parsed object.
    /// </summary>
    Coroutine LoadJson(string p, Action<byte[]> readJsonEnd);

    AudioClip GetAudio(string mediaObjectId);
    TextureFile GetTexture2D(string mediaObjectId);
    byte[] GetPaywallData(string id);
    bool WritePaywallVideoTo(string id);
    FileObject GetFileSpecifications(string mediaObjectId);
    void PutSWFinCache(string mediaObjectId);
    string GetScenario(string p);
    bool IsAnimation(string mediaObjectId);
    void Clear(LoadBase.ResourceContext context);
    IEnumerator PutSWFinCacheAsync(string p);
    void Stop();
}

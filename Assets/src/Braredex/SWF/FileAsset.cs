/*
 * Serialized holder for SWF bytes, the source path and load settings, all hidden in the inspector.
 * Its Data property asks the Cache singleton for loaded data, keyed by filePath. The two setting
 * setters call ReplaceSWFInAllAnimations only when the value actually changes.
 */
using UnityEngine;

namespace Braredex.SWF
{
  public class FileAsset : ScriptableObject
  {
    [SerializeField]
    [HideInInspector]
    string filePath;
    internal string FilePath
    {
      get
      {
        return filePath;
      }
      set
      {
        filePath = value;
      }
    }
    [SerializeField]
    [HideInInspector]
    bool isAlphaTestEnabled;
    public Data Data
    {
      get
      {
        // Returns null when no Cache instance exists; otherwise each access calls AddSWFData.
        if (Cache.Instance)
        {
          return Cache.Instance.AddSWFData(bytes, filePath, coordinateMult, isAlphaTestEnabled);
        }
        return null;
      }
    }
    [HideInInspector]
    [SerializeField]
    byte[] bytes;

    [HideInInspector]
    [SerializeField]
    float coordinateMult = 1;
    public float CoordinateMult
    {
      get
      {
        return coordinateMult;
      }
      set
      {
        if (coordinateMult != value)
        {
          coordinateMult = value;
          ReplaceSWFInAllAnimations();
        }
      }
    }
    public bool IsAlphaTestEnabled
    {
      get
      {
        return isAlphaTestEnabled;
      }
      set
      {
        if (isAlphaTestEnabled != value)
        {
          isAlphaTestEnabled = value;
          ReplaceSWFInAllAnimations();
        }
      }
    }

    void ReplaceSWFInAllAnimations()
    {
    }

    internal byte[] Bytes
    {
      get
      {
        return bytes;
      }
      set
      {
        bytes =value;
      }
    }
  }
}

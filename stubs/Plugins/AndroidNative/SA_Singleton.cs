// Stands in for Stan's Assets' SA_Singleton<T> (Android Native plug-in): one component on its own GameObject, kept across scenes.
using System;
using System.Collections;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    // The device answers from its own thread; the stand-in answers on the next frame.
    protected void NextFrame(Action answer)
    {
        StartCoroutine(Answer(answer));
    }

    private IEnumerator Answer(Action answer)
    {
        yield return null;
        answer();
    }
}

// Stands in for Stan's Assets' native Android message dialog: it logs the message and, on the next frame, answers as if OK was pressed.
using System;
using UnityEngine;

public class AndroidMessage : MonoBehaviour
{
    // Carries the project's AndroidDialogResult (declared after this assembly), so it is typed object here.
    public event Action<object> ActionComplete;

    public static AndroidMessage Create(string title, string message, string ok)
    {
        Debug.Log("AndroidMessage: " + title + ": " + message + " [" + ok + "]");
        return new GameObject("AndroidMessage").AddComponent<AndroidMessage>();
    }

    private void Update()
    {
        if (ActionComplete != null) ActionComplete(Enum.Parse(Type.GetType("AndroidDialogResult, Assembly-CSharp"), "YES"));
        Destroy(gameObject);
    }
}

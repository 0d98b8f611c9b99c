/*
 * Holds a previous and a current content version number, read from PlayerPrefs on construction and
 * 0 when a key is absent; each setter updates the cached field, then writes and saves the matching
 * key at once.
 */
using UnityEngine;


public class ContentVersion
{
    int prev;
    int current;
    public ContentVersion ()
    {
        prev = PlayerPrefs.GetInt ("PrevContentVersion", 0);
        current = PlayerPrefs.GetInt ("CurrentContentVersion", 0);
    }
    public int Prev
    {
        get
        {
            return prev;
        }
        set
        {
            prev = value;
            PlayerPrefs.SetInt ("PrevContentVersion", value);
            PlayerPrefs.Save ();
        }
    }
    public int Current
    {
        get
        {
            return current;
        }
        set
        {
            current = value;
            PlayerPrefs.SetInt ("CurrentContentVersion", value);
            PlayerPrefs.Save ();
        }
    }
}

/*
 * Holds a fixed set of layer names as string constants so callers share one spelling of each. The
 * two tutorial names contain spaces and must be matched exactly as written.
 */
using UnityEngine;

public class OrderLayers {
    public const string BACKGROUND = "Background";
    public const string GAME = "Game";
    public const string FOREGROUND = "Foreground";
    public const string GAME_UI = "GameUI";
    public const string UI = "UI";
    public const string INTERACTIVE = "Interactive";
    public const string CHANGE_LEVEL = "ChangeLevel";
    public const string LOADING = "Loading";
    public const string BACKGROUND_TUTORIAL = "Background Tutorial";
    public const string FOREGROUND_TUTORIAL = "Foreground Tutorial";
}

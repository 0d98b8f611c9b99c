// The host's scenes of World of Cats (--app StandAloneWorldOfCats): "WorldOfCatsMap" (the map camera with CameraSwipeZoomComponent, InputBlocker,
// MapRootObject with WOCMapManager and the blur the map GUI turns on), "Chapter1" (loaded additively by WOCMapManager: WOCLevelIconsHolder
// with one MapButtonResponder per level icon, Level1 and Level2, and the HelpQuad) and "WOCGUI" (WOCGUIStateSwitcher with WOCMapGUI and
// WOCLevelGUI and their buttons; each sound button has an Image and a Text label, and sits beside the panels, not in them, as the GUIs
// set their labels while the panels are closed).
// Clicks (paths): Chapter1/Level1, WOCGUI/MapGUI/SettingsButton|HelpButton, WOCGUI/MapGUI/SettingsPanel/BackButton,
// WOCGUI/MapGUI|LevelGUI/SoundButton|MusicButton|NarrationButton, WOCGUI/LevelGUI/PauseButton|NextButton, WOCGUI/LevelGUI/PausePanel/PlayButton|HomeButton.
// The card's background (taps that step through the story) covers world (0..80, -80..0): screen 680 330.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterCats()
        {
            EngineHost.RegisterScene("WorldOfCatsMap", () =>
            {
                var camera = MainCamera();
                camera.GetComponent<Camera>().orthographicSize = Screen.height / 2f;
                camera.AddComponent<CameraSwipeZoomComponent>();
                new GameObject("InputBlocker").AddComponent<InputBlocker>();
                var root = new GameObject("MapRootObject");
                root.AddComponent<WOCMapManager>();
                var blur = CatsChild(root, "Blur").AddComponent<BlurOptimized>();
                blur.enabled = false;
            });

            EngineHost.RegisterScene("Chapter1", () =>
            {
                var chapter = new GameObject("Chapter1");
                chapter.SetActive(false);
                var holder = chapter.AddComponent<WOCLevelIconsHolder>();
                for (int i = 0; i < 2; i++)
                {
                    var icon = CatsChild(chapter, "Level" + (i + 1));
                    icon.transform.position = new Vector3(-200f + 400f * i, 0f, 0f);
                    icon.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
                    holder.buttonResponders.Add(icon.AddComponent<MapButtonResponder>());
                }
                CatsChild(chapter, "HelpQuad");
                chapter.SetActive(true);
            });

            EngineHost.RegisterScene("WOCGUI", () =>
            {
                var gui = new GameObject("WOCGUI");
                gui.SetActive(false);
                var switcher = gui.AddComponent<WOCGUIStateSwitcher>();

                var map = CatsChild(gui, "MapGUI", true);
                var mapGui = map.AddComponent<WOCMapGUI>();
                CatsWire(mapGui, "settingsButton", CatsButton(map, "SettingsButton", 60f, Screen.height - 60f));
                CatsWire(mapGui, "helpButton", CatsButton(map, "HelpButton", Screen.width - 60f, Screen.height - 60f));
                var settings = CatsUi(map, "SettingsPanel", Screen.width / 2f, Screen.height / 2f, 700f, 500f);
                CatsWire(mapGui, "settingsPanel", settings);
                CatsWire(mapGui, "faderButton", CatsButton(settings, "Fader", Screen.width / 2f, Screen.height / 2f));
                CatsWire(mapGui, "backButton", CatsButton(settings, "BackButton", Screen.width / 2f, 200f));
                CatsSoundButtons(mapGui, map, 500f);

                var level = CatsChild(gui, "LevelGUI", true);
                var levelGui = level.AddComponent<WOCLevelGUI>();
                CatsWire(levelGui, "pauseButton", CatsButton(level, "PauseButton", 60f, Screen.height - 60f));
                CatsWire(levelGui, "nextButton", CatsButton(level, "NextButton", Screen.width - 60f, 60f));
                var pause = CatsUi(level, "PausePanel", Screen.width / 2f, Screen.height / 2f, 700f, 500f);
                CatsWire(levelGui, "pausePanel", pause);
                CatsWire(levelGui, "faderButton", CatsButton(pause, "Fader", Screen.width / 2f, Screen.height / 2f));
                CatsWire(levelGui, "playButton", CatsButton(pause, "PlayButton", Screen.width / 2f, 300f));
                CatsWire(levelGui, "homeButton", CatsButton(pause, "HomeButton", Screen.width / 2f, 200f));
                CatsSoundButtons(levelGui, level, 450f);

                CatsWire(switcher, "mapGUI", mapGui);
                CatsWire(switcher, "levelGUI", levelGui);
                gui.SetActive(true);
            });
        }

        static void CatsWire(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new System.MissingFieldException(target.GetType().Name, field);
        }

        static GameObject CatsChild(GameObject parent, string name, bool ui = false)
        {
            var go = new GameObject(name);
            if (ui) go.AddComponent<RectTransform>();
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A UI object at a screen position (the engine stand-in hit-tests a RectTransform in screen pixels).</summary>
        static GameObject CatsUi(GameObject parent, string name, float x, float y, float w = 100f, float h = 100f)
        {
            var go = CatsChild(parent, name, true);
            go.transform.position = new Vector3(x, y, 0f);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        static Button CatsButton(GameObject parent, string name, float x, float y)
        {
            var go = CatsUi(parent, name, x, y);
            go.AddComponent<Image>();
            return go.AddComponent<Button>();
        }

        /// <summary>Sound, music and narration toggles: a button with an Image (its sprite shows the state) and a Text label.</summary>
        static void CatsSoundButtons(MonoBehaviour gui, GameObject parent, float y)
        {
            var names = new[] { "sound", "music", "narration" };
            for (int i = 0; i < names.Length; i++)
            {
                var button = CatsButton(parent, char.ToUpper(names[i][0]) + names[i].Substring(1) + "Button", Screen.width / 2f - 120f + 120f * i, y);
                CatsChild(button.gameObject, "Label", true).AddComponent<Text>();
                CatsWire(gui, names[i] + "Button", button);
            }
        }
    }
}

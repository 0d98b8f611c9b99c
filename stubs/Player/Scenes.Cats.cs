// The host's scenes of World of Cats (--app StandAloneWorldOfCats): "WorldOfCatsMap" (the map camera with CameraSwipeZoomComponent, InputBlocker,
// MapRootObject with WOCMapManager and the blur the map GUI turns on), "Chapter1" (loaded additively by WOCMapManager: WOCLevelIconsHolder
// with one MapButtonResponder per level icon, Level1 and Level2, and the HelpQuad) and "WOCGUI" (WOCGUIStateSwitcher with WOCMapGUI and
// WOCLevelGUI and their buttons; each sound button has an Image and a Text label, and sits beside the panels, not in them, as the GUIs
// set their labels while the panels are closed).
// Clicks (paths): Chapter1/Level1, WOCGUI/MapGUI/SettingsButton|HelpButton, WOCGUI/MapGUI/SettingsPanel/BackButton,
// WOCGUI/MapGUI|LevelGUI/SoundButton|MusicButton|NarrationButton, WOCGUI/LevelGUI/PauseButton|NextButton, WOCGUI/LevelGUI/PausePanel/PlayButton|HomeButton.
// The card's background (taps that step through the story) covers world (0..80, -80..0): screen 680 330.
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
                var blur = Child(root, "Blur").AddComponent<BlurOptimized>();
                blur.enabled = false;
            });

            EngineHost.RegisterScene("Chapter1", () =>
            {
                var chapter = new GameObject("Chapter1");
                chapter.SetActive(false);
                var holder = chapter.AddComponent<WOCLevelIconsHolder>();
                for (int i = 0; i < 2; i++)
                {
                    var icon = Child(chapter, "Level" + (i + 1));
                    icon.transform.position = new Vector3(-200f + 400f * i, 0f, 0f);
                    icon.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
                    holder.buttonResponders.Add(icon.AddComponent<MapButtonResponder>());
                }
                Child(chapter, "HelpQuad");
                chapter.SetActive(true);
            });

            EngineHost.RegisterScene("WOCGUI", () =>
            {
                var gui = new GameObject("WOCGUI");
                gui.SetActive(false);
                var switcher = gui.AddComponent<WOCGUIStateSwitcher>();

                var map = Child(gui, "MapGUI", true);
                var mapGui = map.AddComponent<WOCMapGUI>();
                Wire(mapGui, "settingsButton", CatsButton(map, "SettingsButton", 60f, Screen.height - 60f));
                Wire(mapGui, "helpButton", CatsButton(map, "HelpButton", Screen.width - 60f, Screen.height - 60f));
                var settings = Ui(map, "SettingsPanel", Screen.width / 2f, Screen.height / 2f, 700f, 500f);
                Wire(mapGui, "settingsPanel", settings);
                Wire(mapGui, "faderButton", CatsButton(settings, "Fader", Screen.width / 2f, Screen.height / 2f));
                Wire(mapGui, "backButton", CatsButton(settings, "BackButton", Screen.width / 2f, 200f));
                CatsSoundButtons(mapGui, map, 500f);

                var level = Child(gui, "LevelGUI", true);
                var levelGui = level.AddComponent<WOCLevelGUI>();
                Wire(levelGui, "pauseButton", CatsButton(level, "PauseButton", 60f, Screen.height - 60f));
                Wire(levelGui, "nextButton", CatsButton(level, "NextButton", Screen.width - 60f, 60f));
                var pause = Ui(level, "PausePanel", Screen.width / 2f, Screen.height / 2f, 700f, 500f);
                Wire(levelGui, "pausePanel", pause);
                Wire(levelGui, "faderButton", CatsButton(pause, "Fader", Screen.width / 2f, Screen.height / 2f));
                Wire(levelGui, "playButton", CatsButton(pause, "PlayButton", Screen.width / 2f, 300f));
                Wire(levelGui, "homeButton", CatsButton(pause, "HomeButton", Screen.width / 2f, 200f));
                CatsSoundButtons(levelGui, level, 450f);

                Wire(switcher, "mapGUI", mapGui);
                Wire(switcher, "levelGUI", levelGui);
                gui.SetActive(true);
            });
        }

        static Button CatsButton(GameObject parent, string name, float x, float y)
        {
            var go = Ui(parent, name, x, y);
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
                Child(button.gameObject, "Label", true).AddComponent<Text>();
                Wire(gui, names[i] + "Button", button);
            }
        }
    }
}

// The host's scene "Level" (LevelLogic plays the level the player model names), the prefabs the card engine loads (Object_Template, Game_UI,
// glow) and the level's part of the GUI scene (LevelGUI's clip, buttons and pause panel).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterLevel()
        {
            // An orthographic camera one world unit per screen pixel, centred on the card's origin.
            EngineHost.RegisterScene("Level", () =>
            {
                MainCamera().GetComponent<Camera>().orthographicSize = Screen.height / 2f;
                new GameObject("InputBlocker").AddComponent<InputBlocker>();
                new GameObject("LevelLogic").AddComponent<LevelLogic>();
                new GameObject("AutoDestroyLoading").AddComponent<AutoDestoroyLoading>();
            });

            // An entity: its SwfWrapper drives the child "swf" animation; the machine, animation and sound components are Init by EntityComponent.
            EngineHost.RegisterPrefab("Object_Template", () =>
            {
                var root = new GameObject("Object_Template");
                var swf = new GameObject("swf");
                swf.transform.parent = root.transform;
                root.AddComponent<SwfWrapper>().swfAnimation = swf.AddComponent<Braredex.SWF.AnimationPlayer>();
                root.AddComponent<AnimationComponent>();
                root.AddComponent<AudioComponent>();
                root.AddComponent<StateMachineComponent>();
                return root;
            });

            // The card's question: a canvas whose GUIGame names the text.
            EngineHost.RegisterPrefab("Game_UI", () =>
            {
                var root = new GameObject("Game_UI");
                root.AddComponent<Canvas>();
                var question = new GameObject("Question");
                question.transform.parent = root.transform;
                root.AddComponent<GUIGame>().textFiled = question.AddComponent<Text>();
                return root;
            });

            EngineHost.RegisterPrefab("glow", () =>
            {
                var glow = new GameObject("glow");
                glow.AddComponent<Braredex.SWF.AnimationPlayer>();
                return glow;
            });
        }

        /// <summary>Fills the GUI scene's LevelGUI: its clip, its buttons (pause, help, next, restart) and the inactive pause panel.</summary>
        static void GuiLevel(GameObject gui)
        {
            var levelGui = gui.transform.Find("LevelGUI").GetComponent<LevelGUI>();
            Wire(levelGui, "clip", Ui(levelGui.gameObject, "Clip", 0f, 0f).AddComponent<MeshRenderer>());
            var buttons = Ui(levelGui.gameObject, "Buttons", Screen.width / 2f, Screen.height / 2f);
            Wire(levelGui, "childObjects", buttons);
            string[] names = { "pauseButton", "helpButton", "nextButton", "restartButton" };
            for (int i = 0; i < names.Length; i++)
                Wire(levelGui, names[i], LevelButton(buttons, names[i], 60f + 120f * i, Screen.height - 60f));

            var panel = Ui(levelGui.gameObject, "PausePanel", Screen.width / 2f, Screen.height / 2f);
            panel.SetActive(false);
            var pausePanel = panel.AddComponent<PausePanel>();
            var fader = Ui(panel, "Fader", Screen.width / 2f, Screen.height / 2f);
            fader.AddComponent<Button>();
            Wire(pausePanel, "pauseFader", fader);
            Wire(pausePanel, "levelCaption", Ui(panel, "LevelCaption", 0f, 0f).AddComponent<Text>());
            Wire(pausePanel, "levelCount", Ui(panel, "LevelCount", 0f, 0f).AddComponent<Text>());
            names = new[] { "playButton", "mapButton", "audioOffButton", "audioOnButton", "helpButton", "restartButton", "parentButton", "arrowLeftButton", "arrowRightButton" };
            for (int i = 0; i < names.Length; i++)
                Wire(pausePanel, names[i], LevelButton(panel, names[i], 100f + 120f * i, Screen.height / 2f));
            Wire(levelGui, "pausePanel", pausePanel);
        }

        static AnimatedRoundButton LevelButton(GameObject parent, string name, float x, float y)
        {
            return UiButton<AnimatedRoundButton>(parent, char.ToUpper(name[0]) + name.Substring(1), x, y);
        }
    }
}

// The host's scenes "Map" (MapLogic, the map camera with SwipeCamera and CameraWorkspace, InputBlocker) and "GUI" (GUIStateSwitcher with
// the map GUI, the level GUI object and ModalManager with the settings, language, parent gate and alert modals), and the resources the
// map loads: Characters/weldanoOnMap.swf (the labels MapCharacter plays, from Assets/Resources), Quad, Highlight, Clouds/left|right|white (materials with a texture), Clouds/ChapterText, container_level_ (LevelView).
// The GUI scene is built inactive; the other areas add their parts (static Gui<Area>(GameObject gui) methods) before it wakes.
// Taps (screen pixels): map settings 60 660; in settings, language 640 360; languages En De Fr It at y 717, Es Pt Uk Ru at y 577,
// x 456 576 696 816; the parent gate's numbers 1..5 in one column at x 640, y 520..200 (hold 4: `drag 640 280 640 280`).
using Braredex.Localization;
using Braredex.SWF;
using UnityEngine;
using UnityEngine.UI;
using Weldano.View.ParentConfirm;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>A modal's full-screen fader (a button that closes it), placed before the modal so the modal's buttons lie on top.</summary>
        static GameObject MapModal(GameObject manager, string name, out GameObject fader, float y = 0f)
        {
            fader = Ui(manager, name + "Fader", Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            fader.AddComponent<Button>();
            fader.SetActive(false);
            var modal = Ui(manager, name, Screen.width / 2f, y > 0f ? y : Screen.height / 2f, 700f, 560f);
            modal.SetActive(false);
            return modal;
        }

        static void RegisterMap()
        {
            RegisterSwfAsset("Characters/weldanoOnMap.swf");
            EngineHost.RegisterScene("Map", () =>
            {
                var camera = MainCamera();
                camera.AddComponent<CameraWorkspace>();
                camera.AddComponent<SwipeCamera>();
                new GameObject("InputBlocker").AddComponent<InputBlocker>();
                new GameObject("MapLogic").AddComponent<MapLogic>();
            });

            EngineHost.RegisterScene("GUI", BuildGui);

            EngineHost.RegisterPrefab("Quad", () =>
            {
                var quad = new GameObject("Quad");
                quad.AddComponent<MeshFilter>();
                quad.AddComponent<MeshRenderer>();
                return quad;
            });
            EngineHost.RegisterPrefab("Highlight", () =>
            {
                var highlight = new GameObject("Highlight");
                highlight.AddComponent<AnimationPlayer>();
                return highlight;
            });
            EngineHost.RegisterPrefab("Clouds/ChapterText", () =>
            {
                var text = new GameObject("ChapterText");
                text.AddComponent<MeshRenderer>();
                text.AddComponent<TextMesh>();
                return text;
            });
            // A level icon: its AnimationPlayer shows the state, three star containers hold a star each, MapButtonResponder takes the taps.
            EngineHost.RegisterPrefab("container_level_", () =>
            {
                var root = new GameObject("container_level_");
                root.AddComponent<AnimationPlayer>();
                root.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
                var view = root.AddComponent<LevelView>();
                view.mapButtonResponder = root.AddComponent<MapButtonResponder>();
                view.starContainers = new GameObject[3];
                view.stars = new AnimationPlayer[3];
                for (int i = 0; i < 3; i++)
                {
                    view.starContainers[i] = Child(root, "star_container_" + (i + 1));
                    view.starContainers[i].transform.localPosition = new Vector3(-30f + 30f * i, -50f, -1f);
                    view.stars[i] = Child(view.starContainers[i], "star").AddComponent<AnimationPlayer>();
                }
                return root;
            });
            // The cloud materials that cover a chapter until it is built: ChapterView sizes the clouds by their texture.
            foreach (var cloud in new[] { "left", "right", "white" })
                Resources.Load<Material>("Clouds/" + cloud).mainTexture = new Texture2D(cloud == "white" ? 2 : 256, 768) { name = cloud };
        }

        static void BuildGui()
        {
            var gui = new GameObject("GUI");
            gui.SetActive(false);
            var switcher = gui.AddComponent<GUIStateSwitcher>();
            var common = Child(gui, "Common", true);
            var weldano = Child(gui, "Weldano", true);
            var level = Child(gui, "LevelGUI", true);
            level.SetActive(false);
            Wire(switcher, "common", common);
            Wire(switcher, "weldano", (RectTransform)weldano.transform);
            Wire(switcher, "level", level.AddComponent<LevelGUI>());

            var map = Child(gui, "MapGUI", true);
            var mapGui = map.AddComponent<MapGUI>();
            Wire(mapGui, "settingsButton", UiButton<AnimatedRoundButton>(map, "SettingsButton", 60f, Screen.height - 60f));
            Wire(mapGui, "facebookButton", UiButton<AnimatedButton>(map, "FacebookButton", 180f, Screen.height - 60f));
            Wire(mapGui, "progressBarButton", Ui(map, "ProgressBarButton", Screen.width / 2f, Screen.height - 40f, 400f, 60f).AddComponent<Button>());
            Wire(mapGui, "lockButton", Ui(map, "LockButton", Screen.width - 60f, Screen.height - 60f).AddComponent<Button>());
            Wire(mapGui, "timerText", Child(map, "TimerText", true).AddComponent<Text>());
            Wire(switcher, "map", map);

            var modals = Child(gui, "Modals", true);
            modals.AddComponent<Canvas>();
            var manager = modals.AddComponent<ModalManager>();
            GameObject fader;

            // Settings: the language button opens the language modal; the login panel is hidden by SettingsGUI itself.
            var settings = MapModal(modals, "SettingsModal", out fader);
            var settingsGui = settings.AddComponent<SettingsGUI>();
            Wire(settingsGui, "fader", fader);
            Wire(settingsGui, "closeSettingsButton", UiButton<AnimatedRoundButton>(settings, "CloseButton", Screen.width / 2f + 320f, Screen.height / 2f + 250f));
            Wire(settingsGui, "selectLanguageButton", UiButton<AnimatedButton>(settings, "LanguageButton", Screen.width / 2f, Screen.height / 2f));
            Wire(settingsGui, "licenseButton", UiButton<AnimatedButton>(settings, "LicenseButton", Screen.width / 2f, Screen.height / 2f - 200f));
            var login = Child(settings, "LoginPanel", true);
            Wire(settingsGui, "loginLogoutButton", UiButton<AnimatedButton>(login, "LoginButton", Screen.width / 2f, Screen.height / 2f - 100f));
            Wire(settingsGui, "loginLogoutText", Child(login, "LoginText", true).AddComponent<Text>());
            Wire(settingsGui, "flags", new Sprite[11]);
            Wire(settingsGui, "currentLangeageNormalIcon", Child(settings, "LanguageFlag", true).AddComponent<Image>().gameObject);
            Wire(settingsGui, "currentLanguageHighlightedIcon", Child(settings, "LanguageFlagHighlighted", true).AddComponent<Image>().gameObject);
            var sound = new[] { "Music", "Voice", "Effect" };
            for (int i = 0; i < sound.Length; i++)
            {
                var button = UiButton<AnimatedRoundButton>(settings, sound[i] + "Button", Screen.width / 2f - 150f + 150f * i, Screen.height / 2f + 120f);
                Wire(settingsGui, "settingsPanel" + sound[i] + "Button", button);
                Wire(settingsGui, "settingsPanel" + sound[i] + "ButtonBackImage", button.gameObject.AddComponent<Image>());
                Wire(settingsGui, "settingsPanel" + sound[i] + "ButtonIconImage", Child(button.gameObject, "Icon", true).AddComponent<Image>());
            }
            Wire(manager, "settingsModal", settingsGui);

            // Language: one button per language (SelectLanguageGUI hides the unsupported ones and lays the rest out on its grid, rows
            // at y+157 and y+17); the grid stands above the level icons.
            var language = MapModal(modals, "LanguageModal", out fader, 560f);
            var languageGui = language.AddComponent<SelectLanguageGUI>();
            Wire(languageGui, "fader", fader);
            Wire(languageGui, "closeButton", UiButton<AnimatedButton>(language, "CloseButton", Screen.width / 2f + 320f, Screen.height - 30f, false));
            foreach (var code in new[] { "En", "Ru", "Ua", "De", "Fr", "It", "Es", "Pt", "Ch", "Ja", "Ko" })
                Wire(languageGui, "select" + code + "Button", UiButton<AnimatedButton>(language, "Language" + code, Screen.width / 2f, Screen.height / 2f, false));
            Wire(manager, "languageModal", languageGui);

            // Parent gate: hold the button numbered 4. The numbers stand in one column, so the shuffle of their x keeps each in place.
            var gate = MapModal(modals, "ParentGate", out fader);
            var gateGui = gate.AddComponent<ParentConfirmHolderGUI>();
            Wire(gateGui, "fader", fader);
            Wire(gateGui, "closeParentButton", UiButton<AnimatedButton>(gate, "CloseButton", Screen.width / 2f + 320f, Screen.height / 2f + 250f));
            var task = Child(gate, "TaskText", true);
            task.AddComponent<Text>();
            var taskText = task.AddComponent<LocalizedText>();
            Wire(taskText, "localizedTextID", "parent_question_1");
            Wire(gateGui, "taskText", taskText);
            Wire(gateGui, "progressBar", Child(gate, "ProgressBar", true).AddComponent<Image>());
            var numbers = new System.Collections.Generic.List<Button>();
            for (int i = 1; i <= 5; i++)
            {
                var number = Ui(gate, "Number" + i, Screen.width / 2f, Screen.height / 2f + 240f - 80f * i, 80f, 70f);
                number.AddComponent<NumberedComponent>();
                number.AddComponent<PointerComponent>();
                numbers.Add(number.AddComponent<Button>());
            }
            Wire(gateGui, "buttonsWithNumbers", numbers);
            Wire(manager, "parentConfirmHolderModal", gateGui);

            // The alert for closed or downloading levels and server messages.
            var alert = MapModal(modals, "SimpleAlert", out fader);
            var alertGui = alert.AddComponent<SimpleAlert>();
            Wire(alertGui, "fader", fader);
            Wire(alertGui, "mainButtonsImage", alert.AddComponent<Image>());
            foreach (var text in new[] { "captionLocalizedText", "taskLocalizedText", "okButtonTextContainer" })
            {
                var go = Child(alert, text, true);
                go.AddComponent<Text>();
                Wire(alertGui, text, go.AddComponent<LocalizedText>());
            }
            Wire(alertGui, "okButton", UiButton<AnimatedRoundButton>(alert, "OkButton", Screen.width / 2f, Screen.height / 2f - 150f));
            Wire(alertGui, "closeButton", UiButton<AnimatedRoundButton>(alert, "CloseButton", Screen.width / 2f + 320f, Screen.height / 2f + 250f));
            Wire(manager, "simpleAlertModal", alertGui);

            CallParts("Gui", gui);
            gui.SetActive(true);
        }
    }
}

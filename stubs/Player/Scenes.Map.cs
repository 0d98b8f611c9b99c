// The host's scenes "Map" (MapLogic, the map camera with SwipeCamera and CameraWorkspace, InputBlocker) and "GUI" (GUIStateSwitcher with
// the map GUI, the level GUI object and ModalManager with the settings, language, parent gate and alert modals), and the resources the
// map loads: Quad, Highlight, Clouds/left|right|white (materials with a texture), Clouds/ChapterText, container_level_ (LevelView).
// The GUI scene is built inactive; the other areas add their parts (static Gui<Area>(GameObject gui) methods) before it wakes.
// Taps (screen pixels): map settings 60 660; in settings, language 640 360; languages En De Fr It at y 717, Es Pt Uk Ru at y 577,
// x 456 576 696 816; the parent gate's numbers 1..5 in one column at x 640, y 520..200 (hold 4: `drag 640 280 640 280`).
using System.Reflection;
using Braredex.Localization;
using Braredex.SWF;
using UnityEngine;
using UnityEngine.UI;
using Weldano.View.ParentConfirm;

namespace Host
{
    public static partial class Scenes
    {

        /// <summary>Sets a field (serialized ones are often private or inherited) as the scene file would.</summary>
        static void MapWire(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new System.MissingFieldException(target.GetType().Name, field);
        }

        static GameObject MapChild(GameObject parent, string name, bool ui = false)
        {
            var go = new GameObject(name);
            if (ui) go.AddComponent<RectTransform>();
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A UI object at a screen position (the engine stand-in hit-tests a RectTransform in screen pixels).</summary>
        static GameObject MapUi(GameObject parent, string name, float x, float y, float w = 100f, float h = 100f)
        {
            var go = MapChild(parent, name, true);
            go.transform.position = new Vector3(x, y, 0f);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        static T MapButton<T>(GameObject parent, string name, float x, float y, bool withButton = true) where T : AnimatedButton
        {
            var go = MapUi(parent, name, x, y);
            if (withButton) go.AddComponent<Button>();
            return go.AddComponent<T>();
        }

        /// <summary>A modal's full-screen fader (a button that closes it), placed before the modal so the modal's buttons lie on top.</summary>
        static GameObject MapModal(GameObject manager, string name, out GameObject fader, float y = 0f)
        {
            fader = MapUi(manager, name + "Fader", Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            fader.AddComponent<Button>();
            fader.SetActive(false);
            var modal = MapUi(manager, name, Screen.width / 2f, y > 0f ? y : Screen.height / 2f, 700f, 560f);
            modal.SetActive(false);
            return modal;
        }

        static void RegisterMap()
        {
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
                    view.starContainers[i] = MapChild(root, "star_container_" + (i + 1));
                    view.starContainers[i].transform.localPosition = new Vector3(-30f + 30f * i, -50f, -1f);
                    view.stars[i] = MapChild(view.starContainers[i], "star").AddComponent<AnimationPlayer>();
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
            var common = MapChild(gui, "Common", true);
            var weldano = MapChild(gui, "Weldano", true);
            var level = MapChild(gui, "LevelGUI", true);
            level.SetActive(false);
            MapWire(switcher, "common", common);
            MapWire(switcher, "weldano", (RectTransform)weldano.transform);
            MapWire(switcher, "level", level.AddComponent<LevelGUI>());

            var map = MapChild(gui, "MapGUI", true);
            var mapGui = map.AddComponent<MapGUI>();
            MapWire(mapGui, "settingsButton", MapButton<AnimatedRoundButton>(map, "SettingsButton", 60f, Screen.height - 60f));
            MapWire(mapGui, "facebookButton", MapButton<AnimatedButton>(map, "FacebookButton", 180f, Screen.height - 60f));
            MapWire(mapGui, "progressBarButton", MapUi(map, "ProgressBarButton", Screen.width / 2f, Screen.height - 40f, 400f, 60f).AddComponent<Button>());
            MapWire(mapGui, "lockButton", MapUi(map, "LockButton", Screen.width - 60f, Screen.height - 60f).AddComponent<Button>());
            MapWire(mapGui, "timerText", MapChild(map, "TimerText", true).AddComponent<Text>());
            MapWire(switcher, "map", map);

            var modals = MapChild(gui, "Modals", true);
            modals.AddComponent<Canvas>();
            var manager = modals.AddComponent<ModalManager>();
            GameObject fader;

            // Settings: the language button opens the language modal; the login panel is hidden by SettingsGUI itself.
            var settings = MapModal(modals, "SettingsModal", out fader);
            var settingsGui = settings.AddComponent<SettingsGUI>();
            MapWire(settingsGui, "fader", fader);
            MapWire(settingsGui, "closeSettingsButton", MapButton<AnimatedRoundButton>(settings, "CloseButton", Screen.width / 2f + 320f, Screen.height / 2f + 250f));
            MapWire(settingsGui, "selectLanguageButton", MapButton<AnimatedButton>(settings, "LanguageButton", Screen.width / 2f, Screen.height / 2f));
            MapWire(settingsGui, "licenseButton", MapButton<AnimatedButton>(settings, "LicenseButton", Screen.width / 2f, Screen.height / 2f - 200f));
            var login = MapChild(settings, "LoginPanel", true);
            MapWire(settingsGui, "loginLogoutButton", MapButton<AnimatedButton>(login, "LoginButton", Screen.width / 2f, Screen.height / 2f - 100f));
            MapWire(settingsGui, "loginLogoutText", MapChild(login, "LoginText", true).AddComponent<Text>());
            MapWire(settingsGui, "flags", new Sprite[11]);
            MapWire(settingsGui, "currentLangeageNormalIcon", MapChild(settings, "LanguageFlag", true).AddComponent<Image>().gameObject);
            MapWire(settingsGui, "currentLanguageHighlightedIcon", MapChild(settings, "LanguageFlagHighlighted", true).AddComponent<Image>().gameObject);
            var sound = new[] { "Music", "Voice", "Effect" };
            for (int i = 0; i < sound.Length; i++)
            {
                var button = MapButton<AnimatedRoundButton>(settings, sound[i] + "Button", Screen.width / 2f - 150f + 150f * i, Screen.height / 2f + 120f);
                MapWire(settingsGui, "settingsPanel" + sound[i] + "Button", button);
                MapWire(settingsGui, "settingsPanel" + sound[i] + "ButtonBackImage", button.gameObject.AddComponent<Image>());
                MapWire(settingsGui, "settingsPanel" + sound[i] + "ButtonIconImage", MapChild(button.gameObject, "Icon", true).AddComponent<Image>());
            }
            MapWire(manager, "settingsModal", settingsGui);

            // Language: one button per language (SelectLanguageGUI hides the unsupported ones and lays the rest out on its grid, rows
            // at y+157 and y+17); the grid stands above the level icons.
            var language = MapModal(modals, "LanguageModal", out fader, 560f);
            var languageGui = language.AddComponent<SelectLanguageGUI>();
            MapWire(languageGui, "fader", fader);
            MapWire(languageGui, "closeButton", MapButton<AnimatedButton>(language, "CloseButton", Screen.width / 2f + 320f, Screen.height - 30f, false));
            foreach (var code in new[] { "En", "Ru", "Ua", "De", "Fr", "It", "Es", "Pt", "Ch", "Ja", "Ko" })
                MapWire(languageGui, "select" + code + "Button", MapButton<AnimatedButton>(language, "Language" + code, Screen.width / 2f, Screen.height / 2f, false));
            MapWire(manager, "languageModal", languageGui);

            // Parent gate: hold the button numbered 4. The numbers stand in one column, so the shuffle of their x keeps each in place.
            var gate = MapModal(modals, "ParentGate", out fader);
            var gateGui = gate.AddComponent<ParentConfirmHolderGUI>();
            MapWire(gateGui, "fader", fader);
            MapWire(gateGui, "closeParentButton", MapButton<AnimatedButton>(gate, "CloseButton", Screen.width / 2f + 320f, Screen.height / 2f + 250f));
            var task = MapChild(gate, "TaskText", true);
            task.AddComponent<Text>();
            var taskText = task.AddComponent<LocalizedText>();
            MapWire(taskText, "localizedTextID", "parent_question_1");
            MapWire(gateGui, "taskText", taskText);
            MapWire(gateGui, "progressBar", MapChild(gate, "ProgressBar", true).AddComponent<Image>());
            var numbers = new System.Collections.Generic.List<Button>();
            for (int i = 1; i <= 5; i++)
            {
                var number = MapUi(gate, "Number" + i, Screen.width / 2f, Screen.height / 2f + 240f - 80f * i, 80f, 70f);
                number.AddComponent<NumberedComponent>();
                number.AddComponent<PointerComponent>();
                numbers.Add(number.AddComponent<Button>());
            }
            MapWire(gateGui, "buttonsWithNumbers", numbers);
            MapWire(manager, "parentConfirmHolderModal", gateGui);

            // The alert for closed or downloading levels and server messages.
            var alert = MapModal(modals, "SimpleAlert", out fader);
            var alertGui = alert.AddComponent<SimpleAlert>();
            MapWire(alertGui, "fader", fader);
            MapWire(alertGui, "mainButtonsImage", alert.AddComponent<Image>());
            foreach (var text in new[] { "captionLocalizedText", "taskLocalizedText", "okButtonTextContainer" })
            {
                var go = MapChild(alert, text, true);
                go.AddComponent<Text>();
                MapWire(alertGui, text, go.AddComponent<LocalizedText>());
            }
            MapWire(alertGui, "okButton", MapButton<AnimatedRoundButton>(alert, "OkButton", Screen.width / 2f, Screen.height / 2f - 150f));
            MapWire(alertGui, "closeButton", MapButton<AnimatedRoundButton>(alert, "CloseButton", Screen.width / 2f + 320f, Screen.height / 2f + 250f));
            MapWire(manager, "simpleAlertModal", alertGui);

            CallParts("Gui", gui);
            gui.SetActive(true);
        }
    }
}

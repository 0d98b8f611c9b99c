// The host's parts of the GUI scene for the mascot icon, the concept side bar and the dashboard call-out, the prefab "ConceptBarElement",
// and the build order of the scenes.
// Build indices follow the products' ScenesPath (Init 0, Map 1, Level 2, GUI 3): WeldanoIconStateMachine tells the map from the level by
// the index OnLevelWasLoaded brings. When "GUI" is loaded, its "Weldano" holder gets "WeldanoIcon" (Button, AnimationPlayer with the mascot's
// labels, WeldanoIconStateMachine) and its MapGUI gets "ConceptSideBar" (a grid the bar fills with ConceptBarElement viewers on ON_MAP_START) and
// "CallOut" (CallOutViewer with its Scaler, count text and images). Clicks: GUI/Weldano/WeldanoIcon.
using Braredex.SWF;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterTools()
        {
            EngineHost.BuildOrder = new[] { "Init", "Map", "Level", "GUI" };
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                var holder = scene.name == "GUI" ? GameObject.Find("GUI/Weldano") : null;
                if (holder != null && holder.transform.Find("WeldanoIcon") == null) AddWeldanoIcon(holder);
                var mapGui = holder != null ? GameObject.Find("GUI/MapGUI") : null;
                if (mapGui != null) AddMapGuiParts(mapGui);
            };
            EngineHost.RegisterPrefab("ConceptBarElement", () =>
            {
                var element = new GameObject("ConceptBarElement");
                element.AddComponent<RectTransform>();
                var viewer = element.AddComponent<ConceptDataViewer>();
                Wire(viewer, "fillImage", Child(element, "Fill", true).AddComponent<Image>());
                Wire(viewer, "description", Child(element, "Description", true).AddComponent<Text>());
                return element;
            });
        }

        static void AddMapGuiParts(GameObject mapGui)
        {
            var bar = Child(mapGui, "ConceptSideBar", true);
            bar.SetActive(false);
            Wire(bar.AddComponent<ConceptSideBar>(), "grid", Child(bar, "Grid", true).AddComponent<GridLayoutGroup>());
            bar.SetActive(true);

            var callOut = Child(mapGui, "CallOut", true);
            callOut.SetActive(false);
            callOut.AddComponent<Velnezo.StandAloneGames.Scaler>();
            var viewer = callOut.AddComponent<Velnezo.Dashboard.CallOut.CallOutViewer>();
            var bubble = Child(callOut, "Bubble", true);
            Wire(viewer, "objectToHide", bubble);
            Wire(viewer, "levelCountText", Child(bubble, "LevelCount", true).AddComponent<Text>());
            foreach (var image in new[] { "centerImage", "leftImage", "rightImage" })
                Wire(viewer, image, (RectTransform)Child(bubble, image, true).transform);
            callOut.SetActive(true);
        }

        /// <summary>The mascot icon under parent: built inactive, its fields set as the scene file sets them, then woken.</summary>
        public static WeldanoIconStateMachine AddWeldanoIcon(GameObject parent)
        {
            var icon = new GameObject("WeldanoIcon");
            icon.SetActive(false);
            icon.transform.SetParent(parent.transform, false);
            var rect = icon.AddComponent<RectTransform>();
            rect.position = new Vector3(Screen.width - 80f, 80f, 0f);
            rect.sizeDelta = new Vector2(120f, 120f);
            var machine = icon.AddComponent<WeldanoIconStateMachine>();
            Wire(machine, "weldanoButton", icon.AddComponent<Button>());
            var player = icon.AddComponent<AnimationPlayer>();
            // The mascot's SWF asset, as the scene file sets it: the labels the mascot plays.
            Wire(player, "fileAsset", SaSwf(new[] { "weldano idle ", "weldano idle anim1", "weldano idle anim2", "weldano idle anim3", "weldano idle anim4",
                "weldano SoundTalk1", "weldano soundCool1", "weldano SoundTalk3", "weldano onCardSuccess1", "weldano onCardSuccess2", "weldano onCardSuccess3",
                "weldano onCardFail1", "weldano onCardFail2", "weldano onCardFail3", "weldano talk1", "weldano talk2", "weldano talk3" }));
            Wire(machine, "weldanoAnimationPlayer", player);
            icon.SetActive(true);
            return machine;
        }
    }
}

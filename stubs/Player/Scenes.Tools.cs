// The host's parts of the Map and GUI scenes for the mascot icon, the map banner, the concept side bar and the dashboard call-out, the
// prefab "ConceptBarElement", and the build order of the scenes.
// Build indices follow the products' ScenesPath (Init 0, Map 1, Level 2, GUI 3): WeldanoIconStateMachine tells the map from the level by
// the index OnLevelWasLoaded brings. When "GUI" is loaded, its "Weldano" holder gets "WeldanoIcon" (Button, AnimationPlayer,
// WeldanoIconStateMachine) and its MapGUI gets "ConceptSideBar" (a grid the bar fills with ConceptBarElement viewers on ON_MAP_START) and
// "CallOut" (CallOutViewer with its Scaler, count text and images); when "Map" is loaded, it gets "KindergartenMapBanner" whose link
// opens the settings. Clicks: GUI/Weldano/WeldanoIcon, KindergartenMapBanner.
using System.Reflection;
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
                if (scene.name == "Map")
                {
                    var banner = new GameObject("KindergartenMapBanner");
                    banner.transform.position = new Vector3(0f, -250f, 0f);
                    banner.AddComponent<BoxCollider2D>().size = new Vector2(300f, 100f);
                    banner.AddComponent<KindergartenMapBanner>().SetUpLink("app://settings");
                }
            };
            EngineHost.RegisterPrefab("ConceptBarElement", () =>
            {
                var element = new GameObject("ConceptBarElement");
                element.AddComponent<RectTransform>();
                var viewer = element.AddComponent<ConceptDataViewer>();
                ToolsWire(viewer, "fillImage", ToolsChild(element, "Fill").AddComponent<Image>());
                ToolsWire(viewer, "description", ToolsChild(element, "Description").AddComponent<Text>());
                return element;
            });
        }

        static GameObject ToolsChild(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void ToolsWire(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
        }

        static void AddMapGuiParts(GameObject mapGui)
        {
            var bar = ToolsChild(mapGui, "ConceptSideBar");
            bar.SetActive(false);
            ToolsWire(bar.AddComponent<ConceptSideBar>(), "grid", ToolsChild(bar, "Grid").AddComponent<GridLayoutGroup>());
            bar.SetActive(true);

            var callOut = ToolsChild(mapGui, "CallOut");
            callOut.SetActive(false);
            callOut.AddComponent<Velnezo.StandAloneGames.Scaler>();
            var viewer = callOut.AddComponent<Velnezo.Dashboard.CallOut.CallOutViewer>();
            var bubble = ToolsChild(callOut, "Bubble");
            ToolsWire(viewer, "objectToHide", bubble);
            ToolsWire(viewer, "levelCountText", ToolsChild(bubble, "LevelCount").AddComponent<Text>());
            foreach (var image in new[] { "centerImage", "leftImage", "rightImage" })
                ToolsWire(viewer, image, (RectTransform)ToolsChild(bubble, image).transform);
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
            foreach (var field in new[] { "weldanoButton", "weldanoAnimationPlayer" })
                typeof(WeldanoIconStateMachine).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(machine, field == "weldanoButton" ? (object)icon.AddComponent<Button>() : icon.AddComponent<AnimationPlayer>());
            icon.SetActive(true);
            return machine;
        }
    }
}

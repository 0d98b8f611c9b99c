// The host's part of the GUI scene that the mascot icon needs, and the build order of the scenes.
// Build indices follow the products' ScenesPath (Init 0, Map 1, Level 2, GUI 3): WeldanoIconStateMachine tells the map from the level by
// the index OnLevelWasLoaded brings. When "GUI" is loaded, its "Weldano" holder gets "WeldanoIcon" (Button, AnimationPlayer,
// WeldanoIconStateMachine), as the GUI scene holds it. Click: GUI/Weldano/WeldanoIcon.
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
            };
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

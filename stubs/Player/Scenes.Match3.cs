// The host's part for Toy Store (match-3): the prefab "StandAloneGames/Prefabs/ToyStore_UI" (the score text that Match3GUICounter writes).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterMatch3()
        {
            EngineHost.RegisterPrefab("StandAloneGames/Prefabs/ToyStore_UI", () =>
            {
                var root = new GameObject("ToyStore_UI");
                root.AddComponent<Canvas>();
                var score = new GameObject("Score");
                score.transform.SetParent(root.transform);
                score.AddComponent<Text>();
                return root;
            });
        }
    }
}

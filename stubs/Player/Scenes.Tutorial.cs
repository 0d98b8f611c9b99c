// The host's prefab "Tutorial/Net" that the card tutorial's overlay (Braredex.Tutorial.Manager) instantiates: a quad renderer with its material.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterTutorial()
        {
            EngineHost.RegisterPrefab("Tutorial/Net", () =>
            {
                var net = new GameObject("Net");
                net.AddComponent<MeshFilter>();
                net.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                return net;
            });
        }
    }
}

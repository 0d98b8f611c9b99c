// The host's assets for the kindergarten mini-games (Pairs, Runner): the progress bar's star animation "ProgressBar/progress_bar_star.swf",
// a FileAsset filled from Assets/Resources as Unity's serializer fills the asset's fields.
using System.IO;
using Braredex.SWF;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterKindergarten()
        {
            RegisterSwfAsset("ProgressBar/progress_bar_star.swf");
        }

        static void RegisterSwfAsset(string path)
        {
            EngineHost.RegisterAsset(path, () =>
            {
                var asset = ScriptableObject.CreateInstance<FileAsset>();
                asset.name = Path.GetFileName(path);
                Wire(asset, "bytes", File.ReadAllBytes(Path.Combine(EngineHost.ProjectRoot, "Assets", "Resources", path)));
                Wire(asset, "filePath", path);
                return asset;
            });
        }
    }
}

// The host's part: a console program that plays the Unity player's role (scene table, frames, input script, log on stdout).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null, app = null, script = null, push = null;
            int frames = 300;
            bool server = args.Contains("--server");
            args = args.Where(a => a != "--server").ToArray();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--app": app = args[i + 1]; if (!typeof(IApplicationStrategy).IsAssignableFrom(typeof(IApplicationStrategy).Assembly.GetType(app))) goto default; break;
                    case "--script": script = args[i + 1]; break;
                    case "--frames": frames = int.Parse(args[i + 1]); break;
                    case "--push": push = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Player [--data DIR] [--app STRATEGY] [--script FILE] [--frames N] [--server] [--push LINK]"); return 2;
                }
            }
            // A push carrying the link, as the device keeps it (its data JSON with '=' escaped, as the push server's JSON writer sends it).
            if (push != null) GoogleCloudMessageService.LastMessage = "Bundle[{data={\"url\":\"" + push.Replace("=", "\\u003d") + "\"}, from=1}]";
            Runner.Start(data, app);
            // The server stand-in on 127.0.0.1 serves the product's offline content; the game's first dispatch host points at it.
            var stub = server ? new Server.StubServer(Path.Combine(Application.streamingAssetsPath, "OfflineData"), product: EngineHost.ProductFolder) : null;
            if (stub != null) Environment.SetEnvironmentVariable("DISPATCH_HOST", stub.BaseUrl);
            var lines = script != null ? File.ReadAllLines(script) : new[] { "frames " + frames, "dump" };
            foreach (var line in lines)
            {
                var output = Runner.Run(line);
                if (output != null) Console.Write(output);
                if (EngineHost.QuitRequested) break;
            }
            PlayerPrefs.Save();
            if (stub != null) { lock (stub.Requests) foreach (var r in stub.Requests) Console.WriteLine("[Server] " + r); stub.Dispose(); }
            return 0;
        }
    }

    public static class Runner
    {
        public static string ProjectRoot { get; private set; }

        /// <summary>Starts the engine on a data folder (null: a new temp folder) with an app strategy (null: WeldanoTensOnes) and opens scene Init.</summary>
        public static void Start(string dataFolder, string app)
        {
            ProjectRoot = FindRoot();
            EngineHost.Init(dataFolder ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N")), ProjectRoot);
            EngineHost.AppStrategy = app ?? "WeldanoTensOnes";
            Environment.SetEnvironmentVariable("APP_STRATEGY", EngineHost.AppStrategy);
            PackStreamingAssets(EngineHost.AppStrategy);
            Scenes.RegisterAll();
            SceneManager.LoadScene("Init");
        }

        /// <summary>As the product's player build does: each folder of its StreamingAssets ships as the zip of the same name (OfflineData/ as
        /// OfflineData.zip). A product with content of its own ships Assets/FOLDER/StreamingAssets, FOLDER being its strategy's FolderName
        /// (a build setting); the others ship Assets/StreamingAssets.</summary>
        public static void PackStreamingAssets(string app)
        {
            var strategy = typeof(IApplicationStrategy).Assembly.GetType(app);
            var product = (string)strategy.GetProperty("FolderName").GetValue(Activator.CreateInstance(strategy));
            if (Directory.Exists(Path.Combine(EngineHost.ProjectRoot, "Assets", product, "StreamingAssets"))) EngineHost.ProductFolder = product;
            var folder = Application.streamingAssetsPath;
            if (!Directory.Exists(folder)) return;
            foreach (var source in Directory.GetDirectories(folder))
            {
                var zip = source + ".zip";
                var newest = Directory.GetFiles(source, "*", SearchOption.AllDirectories).Select(File.GetLastWriteTimeUtc).DefaultIfEmpty().Max();
                if (File.Exists(zip) && File.GetLastWriteTimeUtc(zip) >= newest) continue;
                var temp = zip + "." + Guid.NewGuid().ToString("N");
                System.IO.Compression.ZipFile.CreateFromDirectory(source, temp);
                File.Move(temp, zip, true);
            }
        }

        /// <summary>The repository folder: the nearest one holding Game.sln above the working folder or the program.</summary>
        public static string FindRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
            throw new DirectoryNotFoundException("no folder holding Game.sln above " + Directory.GetCurrentDirectory());
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>Runs one script line; returns the dump text for "dump", else null. Tap, drag and key run the frames that play them.</summary>
        public static string Run(string scriptLine)
        {
            var a = scriptLine.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return null;
            switch (a[0])
            {
                case "frames": EngineHost.Frames(int.Parse(a[1])); break;
                case "tap": EngineHost.Tap(F(a[1]), F(a[2])); EngineHost.Frames(2); break;
                case "drag":
                    if (a.Length > 5) EngineHost.DragPath(Enumerable.Range(0, (a.Length - 1) / 2).Select(i => new Vector2(F(a[1 + 2 * i]), F(a[2 + 2 * i]))).ToArray());
                    else EngineHost.Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4]));
                    EngineHost.Frames(4 * a.Length);
                    break;
                case "click": EngineHost.Click(scriptLine.Trim().Substring(5).Trim()); break;
                case "key":
                    EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
                    EngineHost.Frames(2);
                    break;
                case "dump": return EngineHost.Dump();
                case "quit": Application.Quit(); break;
                default: Debug.LogError("script: unknown line '" + scriptLine + "'"); break;
            }
            return null;
        }
    }
}

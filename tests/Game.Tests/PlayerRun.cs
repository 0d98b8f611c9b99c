using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the Player (the host program) as its own process, as a person would start it, on a data
/// folder and an input script; answers what it printed. Jobs that start the whole game run this
/// way, because the game keeps process-wide state (Holder, GameModel) from one start to the end.
/// </summary>
public static class PlayerRun
{
	public static string NewDataFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	public static string Run(string script, string app = null, string data = null, string extraArgs = "")
	{
		data = data ?? NewDataFolder();
		string scriptFile = Path.Combine(data, "script.txt");
		File.WriteAllText(scriptFile, script);
		string player = Path.Combine(AppContext.BaseDirectory, "Player.dll");
		ProcessStartInfo info = new ProcessStartInfo("dotnet", $"\"{player}\" --data \"{data}\" --script \"{scriptFile}\"" + (app == null ? "" : " --app " + app) + " " + extraArgs)
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		using (Process process = Process.Start(info))
		{
			var error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			if (!process.WaitForExit(120000))
			{
				process.Kill(true);
			}
			return output + error.Result;
		}
	}
}

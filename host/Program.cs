// The start of the game: does Unity's part. It registers the scenes, loads the first one, steps frames and reads
// typed commands from standard input, one a line (see README).
using System;
using System.IO;

namespace DriftHost
{
	public static class Program
	{
		public const string LocalSteamWebApi = "http://127.0.0.1:9/ISteamUser/GetPlayerSummaries/v0002/?steamids=";

		public static int Main(string[] args)
		{
			// The Steam web API is not reachable from here: unless a setting says otherwise it is asked on this machine.
			if (Environment.GetEnvironmentVariable("STEAM_WEB_API_URL") == null)
				Environment.SetEnvironmentVariable("STEAM_WEB_API_URL", LocalSteamWebApi);
			// The game reads and writes its force files under Assets/StreamingAssets/Platform of its working folder (the
			// Unity project's folder): the host works in the data folder, which gets the shipped files it lacks.
			string data = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
			data = Path.GetFullPath(string.IsNullOrEmpty(data) ? "unity-data" : data);
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", data);
			// The folders other settings name stay where they were given.
			foreach (string setting in new[] { "LIVESERVICES_ROOT", "XBOXWHEEL_FORCES_DIR" })
			{
				string folder = Environment.GetEnvironmentVariable(setting);
				if (!string.IsNullOrEmpty(folder))
					Environment.SetEnvironmentVariable(setting, Path.GetFullPath(folder));
			}
			CopyShipped(Path.Combine("Assets", "StreamingAssets", "Platform"), data);
			Directory.SetCurrentDirectory(data);
			Scenes.RegisterAll();
			UnityEngine.EngineHost.LoadFirstScene();
			UnityEngine.EngineHost.Step(1);
			var commands = new Commands(Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!commands.Run(line))
					break;
			}
			return 0;
		}

		/// <summary>Copies the files of a folder of the repository (found from the working folder or the host's upwards) that the target lacks.</summary>
		static void CopyShipped(string relative, string target)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (var folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
				{
					string source = Path.Combine(folder.FullName, relative);
					if (!Directory.Exists(source))
						continue;
					Directory.CreateDirectory(Path.Combine(target, relative));
					foreach (string file in Directory.GetFiles(source))
					{
						string copy = Path.Combine(target, relative, Path.GetFileName(file));
						if (!File.Exists(copy))
							File.Copy(file, copy);
					}
					return;
				}
			}
		}
	}
}

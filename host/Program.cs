// The start of the game: does Unity's part. It registers the scenes, loads the first one, steps frames and reads
// typed commands from standard input, one a line (see README).
using System;
using System.IO;

namespace DriftHost
{
	public static class Program
	{
		/// <summary>The Steam web API's player summary call, answered by the stand-in in stubs/PhpServer.</summary>
		public const string SteamWebApiCall = "ISteamUser/GetPlayerSummaries/v0002/?steamids=";
		/// <summary>Where README starts the server stand-in (port 8080).</summary>
		public const string LocalSteamWebApi = "http://127.0.0.1:8080/" + SteamWebApiCall;

		public static int Main(string[] args)
		{
			// The Steam web API is asked of its stand-in on this machine (the server stand-in at PHP_STANDIN_URL, else at
			// README's address) unless a setting says otherwise.
			if (Environment.GetEnvironmentVariable("STEAM_WEB_API_URL") == null)
			{
				string server = Environment.GetEnvironmentVariable("PHP_STANDIN_URL");
				Environment.SetEnvironmentVariable("STEAM_WEB_API_URL", string.IsNullOrEmpty(server) ? LocalSteamWebApi : server + SteamWebApiCall);
			}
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

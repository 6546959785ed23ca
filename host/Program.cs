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
	}
}

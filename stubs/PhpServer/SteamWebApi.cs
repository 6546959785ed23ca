// Stand-in for the one Steam web API call the game makes (SteamFunctions.GetAvatarUrl):
// GET /ISteamUser/GetPlayerSummaries/v0002/?key=...&steamids=<id>[,<id>...] answers each id asked with its avatar
// address, in Steam's pretty-printed JSON ("avatarfull": "<address>.jpg" on its own line, which the game's regex reads).
// The avatars are addressed on the server that was asked, as /avatars/<id>_full.jpg; each is the one blank placeholder
// picture avatar.png (a PNG, which the engine stand-in's Texture2D.LoadImage reads).
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace PhpServer
{
	static class SteamWebApi
	{
		public const string PlayerSummaries = "/ISteamUser/GetPlayerSummaries/v0002/";

		public static DriftServer.Reply PlayerSummariesReply(Uri request)
		{
			string ids = string.Empty;
			foreach (string pair in request.Query.TrimStart('?').Split('&'))
			{
				if (pair.StartsWith("steamids=", StringComparison.Ordinal))
				{
					ids = Uri.UnescapeDataString(pair.Substring("steamids=".Length));
				}
			}
			string avatars = request.GetLeftPart(UriPartial.Authority) + "/avatars/";
			var players = ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => id.Trim())
				.Select(id => "\t\t\t{\n\t\t\t\t\"steamid\": \"" + id + "\",\n\t\t\t\t\"avatarfull\": \"" + avatars + Uri.EscapeDataString(id) + "_full.jpg\"\n\t\t\t}");
			var json = new StringBuilder();
			json.Append("{\n\t\"response\": {\n\t\t\"players\": [\n");
			json.Append(string.Join(",\n", players));
			json.Append("\n\t\t]\n\t}\n}");
			return DriftServer.Text(200, json.ToString());
		}

		public static DriftServer.Reply AvatarReply()
		{
			return new DriftServer.Reply { Status = 200, Body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "avatar.png")), Binary = true };
		}
	}
}

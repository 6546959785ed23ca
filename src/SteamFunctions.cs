/*
 * Static Steam helpers. One maps the Steam client's UI language to a name from a local table, one
 * builds a Unity texture from a user's Steam avatar, and one fetches the full-size avatar URL from
 * the Steam Web API inside a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Steamworks;
using UnityEngine;

public static class SteamFunctions
{
	private static readonly string ENGLISH = "angielski";
	/// <summary>
	/// The environment variable overrides the default. In both cases the Steam ID is appended
	/// directly, so the value must end where an ID is expected.
	/// </summary>
	private static readonly string API_STEAM_URL = System.Environment.GetEnvironmentVariable("STEAM_WEB_API_URL") ?? "http://api.steampowered.com/ISteamUser/GetPlayerSummaries/v0002/?key=YOUR_STEAM_WEB_API_KEY&steamids=";

	private static Dictionary<string, string> languages = new Dictionary<string, string>()
	{
		{"english", "angielski"},
		{"polish", "polski"},
		{"spanish", "hiszpański"},
		{"german", "niemiecki"},
		{"french", "francuski"},
		{"koreana", "koreański"},
		{"japanese", "japoński"},
		{"schinese", "chiński"},
		{"tchinese", "chiński"}
	};
	
	public static string GetPlayerLanguage()
	{
		string language = SteamUtils.GetSteamUILanguage();
		string result = ENGLISH;
		// Null or empty languages keep the default. A missing key also falls back, because
		// TryGetValue sets result to null and the next line restores the default.
		if (!string.IsNullOrEmpty(language) && !languages.TryGetValue(language, out result))
		{
			result = ENGLISH;
		}

		return result;
	}

	public static Texture2D GetAvatar(CSteamID user, SteamAvatarScale scale = SteamAvatarScale.Medium)
	{
		// Returned as is when the size or pixel read fails, so callers get a 0x0 texture rather
		// than null.
		Texture2D texture = new Texture2D(0, 0);
		int imageId = 0;
		switch (scale)
		{
			case SteamAvatarScale.Large:
				imageId = SteamFriends.GetLargeFriendAvatar(user);
				break;
			case SteamAvatarScale.Medium:
				imageId = SteamFriends.GetMediumFriendAvatar(user);
				break;
			case SteamAvatarScale.Small:
				imageId = SteamFriends.GetSmallFriendAvatar(user);
				break;
		}

		uint width, height;
		bool success = SteamUtils.GetImageSize(imageId, out width, out height);
		if (success && width > 0 && height > 0)
		{
			// Four bytes per RGBA pixel, so a 64x64 avatar needs 16384 bytes.
			byte[] image = new byte[width * height * 4];
			int length = (int) (width * height) * 4;
			success = SteamUtils.GetImageRGBA(imageId, image, length);
			if (success)
			{
				UnityEngine.Object.Destroy(texture);
				texture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
				texture.LoadRawTextureData(image);
				texture.Apply();
				Texture2D unflipped = texture;
				// If FlipTexture returns a different texture, the unflipped one is destroyed so it
				// does not linger.
				texture = texture.FlipTexture();
				if (!ReferenceEquals(texture, unflipped))
				{
					UnityEngine.Object.Destroy(unflipped);
				}
			}
		}
		return texture;
	}

	/// <summary>
	/// Runs as a coroutine. onFinish is invoked only when the request ends without an error, so
	/// callers get no callback on failure.
	/// </summary>
	public static IEnumerator GetAvatarUrl(CSteamID user, Action<string> onFinish)
	{
		using (WWW www = new WWW(API_STEAM_URL + user.m_SteamID.ToString()))
		{
			while (!www.isDone && string.IsNullOrEmpty(www.error))
			{
				yield return null;
			}

			if (www.error != null)
			{
				Debug.LogError("Can't find avatar URL");
			}
			else
			{
				// The greedy capture runs up to the last "jpg" on the line. The pattern cuts off
				// the extension, and it is added back.
				string regexAvatarFormula = "avatarfull\": \"(.+)jpg";
				string url = Regex.Match(www.text, regexAvatarFormula, RegexOptions.IgnoreCase).Groups[1].Value + "jpg";
				onFinish.Invoke(url);
			}
		}
	}
}

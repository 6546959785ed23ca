/*
 * Sends player, leaderboard, ghost-replay, duel and divider requests to PHP endpoints through
 * Unity's WWW and reports the results through callbacks. At Awake the component probes every entry
 * of ServerAddresses at once and keeps the first one that answers without error as the base
 * address. Each request URL is that base plus a relative script path. Most request methods build a
 * WWWForm, add an MD5 Hash of selected fields joined with SecretKey, and call Execute, which
 * starts a coroutine that polls the request, reports progress and returns success, text and raw
 * bytes. Parameterless overloads take their arguments from the inspector fields and only log the
 * outcome.
 */
using Gameplay;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using UnityEngine.UI;

public partial class PHPBinding : SingletonBehaviour<PHPBinding>
{
	/// <summary>
	/// This is used for update player
	/// It makes initial validation on server.
	/// </summary>
	/// 
	private const string SecretKey = "123456789";

	/// <summary>
	/// Base URL chosen by FindActiveServer. It stays null until a probe succeeds, and while it is
	/// empty Execute and DownloadPicture fail at once through CheckIfServerIsActive.
	/// </summary>
	private string ActiveServerAddress;

	/// <summary>
	/// array of server addreses used to find active server
	/// </summary>
	public List<string> ServerAddresses = new List<string>();

	/// <summary>
	/// This two file names will be used to PHP refference		
	/// get data  "http://localhost/unity_test/display.php"
	/// </summary>
	public string highscoreURL = "http://localhost/unity_test/display.php";

	/// <summary>
	/// This two accces php addreses
	/// </summary>
	private const string AddUserUrl = "drift_test//UserAdd.php";

	/// <summary>
	/// Used by FetchUser, FetchLeaderboard, FetchFriendsData and FetchOponents alike; their forms
	/// differ only in which fields they carry.
	/// </summary>
	private const string GetUserUrl = "drift_test//UserGet.php";

	private const string UpdateDataUrl = "drift_test//LevelUpdateData.php";

	/// <summary>
	/// Used by all three ghost-fetch methods; GetLevelGhostCar adds a CarSettings field to the same
	/// request shape.
	/// </summary>
	private const string LevelGetDataUrl = "drift_test//LevelGetData.php";

	/// <summary>
	/// Every duel request posts here and picks its operation with the three-letter "method" form
	/// field.
	/// </summary>
	private const string DuelUrl = "drift_test//Duel.php";

	/// <summary>
	/// Upload, database update and fetch of dividers all post here and differ only in the field
	/// name they send.
	/// </summary>
	private const string DividersdUrl = "drift_test//UpdateDividers.php";


	private List<BoardUser> _userCache = new List<BoardUser>();

	/// <summary>
	/// This holds current players data and with this two variable you
	/// recive data from server.
	/// How many users will be fetched
	/// </summary>
	public int UsersFetchOffset;

	/// <summary>
	/// Page size used by the parameterless leaderboard calls, together with UsersFetchOffset as the
	/// starting row.
	/// </summary>
	public int UsersFetchCount = 10;
	/// <summary>
	/// Social network id of player. Pricessing is different from every network.
	/// </summary>
	/// 
	public string FBID = string.Empty;
	/// <summary>
	/// Current player name it is used for add user.
	/// </summary>
	public string UserName = string.Empty;

	/// <summary>
	/// Overwritten with the locale code on every AddOrUpdateUser call, even when a country argument
	/// is given.
	/// </summary>
	public string Country = string.Empty;
	/// <summary>
		/// Reference to pictute
	/// </summary>
	public string Picture = string.Empty;

	public UnityEngine.UI.InputField NameInput;

	public UnityEngine.UI.InputField ScoreInput;

	/// <summary>
	/// Groups UserId, Score and DuelId in the inspector; the parameterless test overloads read
	/// these values.
	/// </summary>
	[Header("Add User")]

	public int UserId;

	public int Score;

	public int DuelId;


	/// <summary>
	/// Registers the singleton and starts the server probes. The probes finish asynchronously, so
	/// requests sent in the first frames after Awake can fail with "No Active server".
	/// </summary>
	private void Awake()
	{
		PHPBinding.instance = this;
		this.FindActiveServer();
	}

	private void Start()
	{
	}

	/// <summary>
	/// Sends the inspector-held profile fields and only logs the result.
	/// </summary>
	public void AddUser()
	{
		this.AddOrUpdateUser(this.FBID, this.UserName, this.Country, this.Picture,this.Score, delegate (bool succeed, string text, byte[] data)
		{
			Debux.Log("AddUser: " + succeed);
			Debux.Log("AddUser content: " + text);
		});
	}

	/// <summary>
	/// The empty-country fallback has to run before hashing, because the hash covers fbid,
	/// userName, the resolved country and SecretKey in that order. Picture and Score are sent but
	/// are not part of the hash.
	/// </summary>
	public void AddOrUpdateUser(string fbid, string userName, string country, string pictureUrl, int score, PHPBinding.ServerEventHandler callback)
	{
		this.Country = LanguageHelper.GetLocaleCode();
		if (string.IsNullOrEmpty(country))
		{
			country = this.Country;
		}
		string hash = this.Md5Sum(fbid + userName + country + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("FBId", fbid);
		wwwform.AddField("UserName", userName);
		wwwform.AddField("Country", country);

		Debux.Log(pictureUrl);

		wwwform.AddField("Picture", pictureUrl);
		wwwform.AddField("Score", score);
		wwwform.AddField("Hash", hash);
		this.Execute(ActiveServerAddress + AddUserUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
			callback(succeed, response, data);
		});
	}

	/// <summary>
	/// The hash covers only userId. LevelId is added when it is non-empty and is not part of the
	/// hash.
	/// </summary>
	public void FetchUser(string userId, string levelId, PHPBinding.ServerEventHandler callback)
	{
		string hash = this.Md5Sum(userId + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("UserId", userId);
		wwwform.AddField("Hash", hash);
		if (!string.IsNullOrEmpty(levelId))
		{
			wwwform.AddField("LevelId", levelId);
		}
		this.Execute(ActiveServerAddress + GetUserUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
			
			callback(succeed, response, data);
		});
	}

	public void FetchLeaderboard(int offset, int count, int? levelId, int trackId, string locale, string ids, PHPBinding.ServerEventHandler callback,string userId=null)
	{
		// The sum is computed first, so the hashed string is its decimal text: offset 20 and count
		// 10 give "30" followed by SecretKey.
		string hash = this.Md5Sum(string.Empty + (offset + count) + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("Offset", offset);
		wwwform.AddField("Count", count);
		wwwform.AddField("Hash", hash);
		// The optional filters are left out of the form when they are null or empty, while TrackId
		// is always sent, with 0 by default from the parameterless overload.
		if (levelId != null)
		{
			wwwform.AddField("LevelId", levelId.ToString());
		}
		wwwform.AddField("TrackId", trackId);
		if (!string.IsNullOrEmpty(locale))
		{
			wwwform.AddField("Locale", locale);
		}
		if (!string.IsNullOrEmpty(ids))
		{
			wwwform.AddField("FriendsIds", ids);
		}
		if (!string.IsNullOrEmpty(userId))
		{
			wwwform.AddField("UID", userId);
		}
		this.Execute(ActiveServerAddress + GetUserUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{

			callback(succeed, response, data);
		});
	}

	/// <summary>
	/// The hash covers the ids string only; UID is sent outside the hash.
	/// </summary>
	public void FetchFriendsData(string ids, string userId, PHPBinding.ServerEventHandler callback)
	{
		string hash = this.Md5Sum(ids + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("FriendsIds", ids);
		wwwform.AddField("Hash", hash);
		wwwform.AddField("UID", userId);

        this.Execute(ActiveServerAddress + GetUserUrl, wwwform, delegate (float value)
        {
            Debux.Log("Progress: " + value);
        }, delegate (bool succeed, string response, byte[] data)
        {
            callback(succeed, response, data);
        });
    }

	/// <summary>
	/// Requests the first page with no level, track 0 and no locale or friend filter.
	/// </summary>
	public void FetchLeaderboard()
	{
		this.FetchLeaderboard(this.UsersFetchOffset, this.UsersFetchCount, null, 0, null, null, delegate (bool succeed, string text, byte[] data)
		{
			Debux.Log("GetUser: " + succeed);
			Debux.Log("GetUser content: " + text);
		},null);
	}

	/// <summary>
	/// Queries one opponent, parses it into a BoardUser and then downloads its picture before
	/// handing the user on.
	/// </summary>
	public void FetchOponent(string userId, int score, int spread,  int levelId, int trackId, Action<BoardUser> callack, Action<float> onUpdate)
	{
		this.FetchOponents(userId, score, spread, levelId, trackId,
			delegate (bool succeed, string text, byte[] data)
		{
			Debux.Log("GetOponnent: " + succeed);
			// When parsing yields null, the caller receives null and no picture is fetched.
			BoardUser user = BoardUser.Parse (text);

			if(user != null)
			{
				// Picture progress is mapped onto the upper half of the bar: a download at 40%
				// reports 0.5 + 0.4 * 0.5 = 0.7.
				DownloadPicture (user.PictureUrl, delegate (float ratio) {
					onUpdate(0.5f+ratio*0.5f);
				}, delegate (bool downloaded, Texture2D texture) {
					if(downloaded)
					{
						user.Picture = texture;
						// The sprite uses the full texture, a centred pivot and 100 pixels per
						// unit. A failed download leaves Picture and Sprite unset.
						user.Sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
					}
					callack(user);
				});

				callack(user);
			}
			else
			{
				callack(null);
			}

			Debux.Log("GetOponnent content: " + text);
		},
			delegate(float ratio) {
				onUpdate(ratio*0.5f);

			});
	}

	public void FetchOponents(string userId, int score, int spread, int levelId, int trackId, ServerEventHandler callback, Action<float> onUpdate)
	{
		// Score and level are hashed as joined decimal text: score 1500 and level 3 hash "15003"
		// plus SecretKey. The userId sent as ScoreUser is not part of the hash.
		string hash = this.Md5Sum(score.ToString() + levelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("Score", score);
		wwwform.AddField("LevelId", levelId);
		wwwform.AddField("ScoreUser", userId);
		wwwform.AddField("Spread", spread);
		wwwform.AddField("Track", trackId);
		wwwform.AddField("Hash", hash);
		Debux.Log("Url: " + ActiveServerAddress + GetUserUrl);
		this.Execute(ActiveServerAddress + GetUserUrl, wwwform, delegate (float progress)
		{
			Debux.Log("Progress: " + progress);
		}, delegate (bool succeed, string response, byte[] data)
		{
			callback(succeed, response, data);
		});
	}

	public void FetchOponents()
	{
		// Test query: spread 1000, level 0, track 1, using the inspector UserId and Score.
		this.FetchOponents(this.UserId.ToString(), this.Score, 1000, 0, 1, delegate (bool succeed, string text, byte[] data)
		{
			Debux.Log ("GetOponnent: " + succeed);
			Debux.Log("GetOponnent content: " + text);
		},
			delegate (float value) {
				Debux.Log("Progress: " + value);
			});
	}

	public void UpdateScore()
	{
		// If a GhostData component is attached, the save goes through it with fixed arguments;
		// otherwise a fixed six-byte array is uploaded directly.
		if(GetComponent<GhostData>() != null)
		{
			GetComponent<GhostData>().Save("1", 0, 1, 200, "settings", true);
		}
		else
		{
			this.UpdateScore(this.UserId.ToString(), 0, 1, this.Score, new byte[]{ 1,2,3,4,8,3}, "settings", delegate (bool succeed, string text, byte[] data)
			{
				Debux.Log("GetUser: " + succeed);
				Debux.Log("GetUser content: " + text);

			});
		}
	}

	public void UpdateScore(string userId, int levelId, int trackId, int score, byte[] ghostData, string carSettings, PHPBinding.ServerEventHandler callback)
	{
		// The hash covers userId and levelId only. Score, track and car settings travel outside
		// it.
		string hash = this.Md5Sum(userId + levelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("UserId", userId);
		wwwform.AddField("LevelId", levelId);
		wwwform.AddField("Score", score);
		wwwform.AddField("Track", trackId);
		wwwform.AddField("CarSettings", carSettings);
		// Adding binary data makes the form multipart, and the ghost bytes are sent under the name
		// RideData.
		wwwform.AddBinaryData("RideData", ghostData);
		wwwform.AddField("Hash", hash);

		this.Execute(ActiveServerAddress + UpdateDataUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
			callback(succeed, response, data);
		});
		Debux.Log(ActiveServerAddress + UpdateDataUrl);
	}

	public void GetMyLevelScore()
	{
		// Passes the literal "level" as levelId, so the LevelId field is included.
		this.FetchUser(this.UserId.ToString(), "level", delegate (bool succeed, string text, byte[] data)
		{
			Debux.Log("GetUser: " + succeed);
			Debux.Log("GetUser content: " + text);
		});
	}

	public void GetLevelTopScore()
	{
		// Leaderboard for level 1 and track 1 with the inspector paging values.
		this.FetchLeaderboard(this.UsersFetchOffset, this.UsersFetchCount, 1, 1, null, null, delegate (bool succeed, string text, byte[] data)
		{
			Debux.Log("GetUser: " + succeed);
			Debux.Log("GetUser content: " + text);
		},null);
	}

	public void GetLevelGhost()
	{
		// Loads the returned bytes into an attached GhostController, if there is one; the bytes
		// may be null.
		this.GetLevelGhost(this.UserId.ToString(), 0, 1, delegate (byte[] data)
		{
			if (GetComponent<GhostController>() != null)
			{
				GetComponent<GhostController>().LoadGhost(data);
			}
		});
	}

	public void GetLevelGhost(string userId, int levelId, int trackId, Action<byte[]> dataCallback)
	{
		string hash = this.Md5Sum(userId + levelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("UserId", userId);
		wwwform.AddField("LevelId", levelId);
		wwwform.AddField("Track", trackId);
		wwwform.AddField("Hash", hash);
		// dataCallback receives the raw response bytes whatever the outcome, including the bytes
		// of a failed request, because success is only logged.
		this.Execute(ActiveServerAddress + LevelGetDataUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
			Debux.Log("GetLevelGhost: " + succeed);
			Debux.Log("GetLevelGhost content: " + response);
			Debux.Log("GetLevelGhost: " + (data != null ? data.Length : 0));

			dataCallback(data);
		});
	}

	public void GetLevelGhostCar(string userId, int levelId, int trackId, Action<bool, string> onFinish, Action<float> onUpdate)
	{
		string hash = this.Md5Sum(userId + levelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("UserId", userId);
		wwwform.AddField("LevelId", levelId);
		wwwform.AddField("Track", trackId);
		wwwform.AddField("CarSettings", "Car");
		wwwform.AddField("Hash", hash);
		// onUpdate goes straight to the coroutine, which skips it when it is null. Only success
		// and text reach onFinish, and the bytes are dropped.
		this.Execute(ActiveServerAddress + LevelGetDataUrl, wwwform, 
			onUpdate,
			delegate (bool succeed, string response, byte[] data)
		{
			Debux.Log("GetLevelGhost: " + succeed);
			Debux.Log("GetLevelGhost content: " + response);
			Debux.Log("GetLevelGhost: " + (data != null ? data.Length : 0));
			onFinish(succeed, response);
		});
	}

	public void GetLevelGhost(string userId, int levelId, int trackID, Action<bool, string, byte[]> onFinish, Action<float> onUpdate)
	{
		string hash = this.Md5Sum(userId + levelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("UserId", userId);
		wwwform.AddField("LevelId", levelId);
		wwwform.AddField("Track", trackID);
		wwwform.AddField("Hash", hash);
		Debux.Log(levelId + "_" + trackID + "_" + userId);
		this.Execute(ActiveServerAddress + LevelGetDataUrl, wwwform, 
			onUpdate,
			delegate (bool succeed, string response, byte[] data)
			{
			Debux.Log("GetLevelGhost: " + succeed);
			Debux.Log("GetLevelGhost content: " + response);
				// The response is expected to be a text header, then '*', then a binary payload.
				// Any failure, missing data, empty text or missing '*' yields (false, empty,
				// null).
				if (!succeed || data == null || string.IsNullOrEmpty(response) || response.IndexOf('*') < 0)
				{
					onFinish(false, string.Empty, null);
				}
				else
				{
					// The text index of the first '*' is used as a byte offset, so the split holds
					// when every character before '*' is one UTF-8 byte. For a response beginning
					// "12;3*", num is 5, the header is "12;3" and the payload is data[5..].
					int num = response.IndexOf('*') + 1;
					byte[] array = new byte[data.Length - num];
					Array.Copy(data, num, array, 0, data.Length - num);
					onFinish(succeed, response.Substring(0, num - 1), array);
				}
			});
	}

	/// <summary>
	/// Sends the dividers text without a hash and only logs the result.
	/// </summary>
	public void SendDividersFile(string dividers)
	{
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("dividers", dividers);
		this.Execute(ActiveServerAddress + DividersdUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string text, byte[] data)
		{
			Debux.Log("Update dividers: " + succeed);
		});
	}


	public void AdaptDatabaseToDividerFile()
	{
		WWWForm wwwform = new WWWForm ();

		// The presence of the "update" field selects the server-side database update.
		wwwform.AddField ("update", "123456");

		this.Execute(ActiveServerAddress + DividersdUrl, wwwform, delegate (float value)
				{
					Debux.Log("Progress: " + value);
				}, delegate (bool succeed, string text, byte[] data)
				{
					Debux.Log("Update DB for dividers: " + succeed);
					Debux.Log("Update DB for dividers: " + text);
				});
	}

	public void GetDividerFile(Action<string> onFinish)
	{
		WWWForm wwwform = new WWWForm ();

		// The "get" field selects the fetch. onFinish runs only on success, so callers get no
		// callback when the request fails.
		wwwform.AddField ("get", "123456");

		this.Execute(ActiveServerAddress + DividersdUrl, wwwform, delegate (float value)
				{
					Debux.Log("Progress: " + value);
				}, delegate (bool succeed, string text, byte[] data)
				{
					Debux.Log("Get dividers: " + succeed);
					Debux.Log("Get dividers: " + text);
					if(succeed)
					{
						onFinish(text);
					}
				});
	}

	public void FetchDuels()
	{
		FetchDuels (UserId, delegate(bool succeed, string text, byte[] data) {
			Debux.Log ("Fetch duels: " + succeed);
			Debux.Log ("Fetch duels content: " + text);
		});
	}

	public void FetchDuels(int userId , Action<bool, string, byte[]> onFinish)
	{
		// The hash covers the user id alone; "GAD" selects the operation that lists the user's
		// duels.
		string hash = this.Md5Sum(userId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("method", "GAD");
		wwwform.AddField("UserId", userId);
		wwwform.AddField("Hash", hash);
		this.Execute(ActiveServerAddress + DuelUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
			Debux.Log ("Fetch duels: " + succeed);
			Debux.Log ("Fetch duels content: " + response);
			onFinish(succeed, response, data);
		});
	}

	public void FetchDuelsToAcceptEnd()
	{
		FetchDuelsToAcceptEnd (UserId, delegate(bool succeed, string text, byte[] data) {
			Debux.Log ("Fetch duels to acept end: " + succeed);
			Debux.Log ("Fetch duels to acept end content: " + text);
		});
	}

	public void FetchDuelsToAcceptEnd(int userId , Action<bool, string, byte[]> onFinish)
	{
		// Same hash as FetchDuels; "GTA" selects the list of duels waiting for the user to accept
		// their end.
		string hash = this.Md5Sum(userId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("method", "GTA");
		wwwform.AddField("UserId", userId);
		wwwform.AddField("Hash", hash);
		this.Execute(ActiveServerAddress + DuelUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
			Debux.Log ("Fetch duels to acept end: " + succeed);
			Debux.Log ("Fetch duels to acept end content: " + response);
			onFinish(succeed, response, data);
		});
	}

	public void GetDuelGhost()
	{
		GetDuelGhost (UserId, DuelId, delegate(bool succeed, string text, byte[] data) {
			Debux.Log ("Get duel ghost: " + succeed);
			Debux.Log ("Get duel ghost: " + text);
		});
	}

	public void GetDuelGhost(int userId, int duelId, Action<bool, string, byte[]> onFinish)
	{
		// The hash covers userId then duelId, for example user 7 and duel 42 give "742" plus
		// SecretKey.
		string hash = this.Md5Sum(userId.ToString() + duelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("method", "GDG");
		wwwform.AddField("UserId", userId);
		wwwform.AddField("DuelId", duelId);
		wwwform.AddField("Hash", hash);
		this.Execute(ActiveServerAddress + DuelUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
			Debux.Log("GetLevelGhost: " + succeed);
			Debux.Log("GetLevelGhost content: " + response);
			Debux.Log("GetLevelGhost: " + (data != null ? data.Length : 0));
			// Uses the same header '*' payload split as GetLevelGhost. On failure it passes the
			// response text on, where GetLevelGhost passes an empty string.
			if(succeed && data != null && response.IndexOf('*') >= 0)
			{
				int num = response.IndexOf('*') + 1;
				byte[] array = new byte[data.Length - num];
				Array.Copy(data, num, array, 0, data.Length - num);
				onFinish(succeed, response.Substring(0, num - 1), array);
			}
			else
			{
				onFinish(false, response, null);
			}
		});
	}

	public void UpdateDuel()
	{
		// Uploads the inspector Score with a fixed six-byte ghost for the inspector duel.
		UpdateDuel (UserId, DuelId, Score, "settings", new byte[]{ 1,2,3,4,8,3});
	}

	public void UpdateDuel(int userId, int duelId, int score, string carSettings, byte[] ghostData)
	{
		// The hash covers userId and duelId. Score, settings and RideData bytes are outside it,
		// and the result is only logged with no callback to the caller.
		string hash = this.Md5Sum(userId.ToString() + duelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("method", "UDD");
		wwwform.AddField("UserId", userId);
		wwwform.AddField("DuelId", duelId);
		wwwform.AddField("Score", score);
		wwwform.AddField("CarSettings", carSettings);
		wwwform.AddBinaryData("RideData", ghostData);
		wwwform.AddField("Hash", hash);

		this.Execute(ActiveServerAddress + DuelUrl, wwwform, delegate (float value)
		{
			Debux.Log("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
			Debux.Log ("Update duel: " + succeed);
			Debux.Log ("Update duel: " + response);
			Debux.Log ("Update duel: " + (data != null ? data.Length : 0));
		});
	}

	public void StartDuel()
	{
		// Starts a duel on level 1, track 1 for the inspector user.
		StartDuel (UserId, 1, 1);
	}

	public void StartDuel(int userId, int levelId, int trackId)
	{
		// The hash covers userId and levelId; TrackId is not part of it.
		string hash = this.Md5Sum(userId.ToString() + levelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("method", "SDU");
		wwwform.AddField("UserId", userId);
		wwwform.AddField("LevelId", levelId);
		wwwform.AddField("TrackId", trackId);
		wwwform.AddField("Hash", hash);
		this.Execute(ActiveServerAddress + DuelUrl, wwwform, delegate (float value)
		{
			Debux.Log ("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
				Debux.Log ("Start duel: " + succeed);
				Debux.Log ("Start duel: " + response);
		});
	}

	public void AcceptDuelEnd()
	{
		AcceptDuelEnd (UserId, DuelId);
	}

	public void AcceptDuelEnd(int userId, int duelId)
	{
		// "ADE" acknowledges the end of a duel; the hash covers userId and duelId.
		string hash = this.Md5Sum(userId.ToString() + duelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("method", "ADE");
		wwwform.AddField("UserId", userId);
		wwwform.AddField("DuelId", duelId);
		wwwform.AddField("Hash", hash);
		this.Execute(ActiveServerAddress + DuelUrl, wwwform, delegate (float value)
		{
			Debux.Log ("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
				Debux.Log ("Accept duel end: " + succeed);
				Debux.Log ("Accept duel end content: " + response);
		});
	}

	public void StartDuelWithFriend()
	{
		// Test call that uses UserId + 2 as the opponent, on level 1, track 1.
		StartDuelWithFriend (UserId, UserId + 2, 1, 1, delegate(bool succeed, string text, byte[] data) {
			Debux.Log ("Start duel with friend: " + succeed);
			Debux.Log ("Start duel with friend: " + text);
		});
	}

	public void StartDuelWithFriend(int userId1, int userId2, int levelId, int trackId, Action<bool, string, byte[]> onFinish)
	{
		// Only the first user and the level are hashed; UserId2 and TrackId are sent outside the
		// hash.
		string hash = this.Md5Sum(userId1.ToString() + levelId.ToString() + SecretKey);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("method", "SDF");
		wwwform.AddField("UserId1", userId1);
		wwwform.AddField("UserId2", userId2);
		wwwform.AddField("LevelId", levelId);
		wwwform.AddField("TrackId", trackId);
		wwwform.AddField("Hash", hash);
		this.Execute(ActiveServerAddress + DuelUrl, wwwform, delegate (float value)
		{
			Debux.Log ("Progress: " + value);
		}, delegate (bool succeed, string response, byte[] data)
		{
				Debux.Log ("Start duel with friend: " + succeed);
				Debux.Log ("Start duel with friend: " + response);
				onFinish(succeed, response, data);
		});
	}

	public void DownloadPicture(string url, Action<float> onUpdate, Action<bool, Texture2D> onFinish)
	{
		// The download is refused while no server has been found, even though url is used as given
		// and does not use ActiveServerAddress.
		if (!this.CheckIfServerIsActive(onFinish))
		{
			return;
		}
		var www = new WWW(url);
		WWW w = www;
		base.StartCoroutine(SendData(w, onUpdate, onFinish));
	}


	public void Execute(string url, WWWForm form, Action<float> onUpdate, PHPBinding.ServerEventHandler onFinish)
	{
		// When no server is active, onFinish is called synchronously with failure and no request
		// is made.
		if (!this.CheckIfServerIsActive(onFinish))
		{
			return;
		}
		// A null form produces a GET request; otherwise the form is posted.
		var www = form == null ? new WWW(url) : new WWW(url, form);
		WWW w = www;
		base.StartCoroutine(SendData(w, onUpdate, onFinish));
	}

	private IEnumerator SendData(WWW www, Action<float> onUpdate, PHPBinding.ServerEventHandler onFinish)
	{
		// Polls once per frame until the request completes or reports an error. Progress shows
		// download progress once it is above zero, and upload progress before that.
		while (!www.isDone && string.IsNullOrEmpty(www.error))
		{
			if (onUpdate != null)
			{
				onUpdate(www.progress > 0f ? www.progress : www.uploadProgress);
			}
			yield return null;
		}

		if (www.error != null)
		{
			// On error the error message takes the place of the response text, and whatever bytes
			// arrived are passed along.
			onFinish(false, www.error, www.bytes);
		}
		else
		{
			onFinish(true, www.text, www.bytes);
		}
		www.Dispose();
	}

	private IEnumerator SendData(WWW www, Action<float> onUpdate, Action<bool, Texture2D> onFinish)
	{
		// Same polling as the text variant, but it returns the decoded texture, or null on error.
		while (!www.isDone && string.IsNullOrEmpty(www.error))
		{
			if (onUpdate != null)
			{
				onUpdate(www.progress > 0f ? www.progress : www.uploadProgress);
			}
			yield return null;
		}

		if (www.error != null)
		{
			onFinish(false, null);
		}
		else
		{
			onFinish(true, www.texture);
		}
		www.Dispose();
	}

	/// <summary>
	/// String to md5
	/// </summary>
	/// <param name="strToEncrypt"></param>
	/// <returns></returns>
	public string Md5Sum(string strToEncrypt)
	{
		// Hashes the UTF-8 bytes of the input with MD5 and returns the 16-byte digest as 32
		// lowercase hex characters.
		UTF8Encoding utf8Encoding = new UTF8Encoding();
		byte[] bytes = utf8Encoding.GetBytes(strToEncrypt);
		MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
		byte[] array = mD5CryptoServiceProvider.ComputeHash(bytes);
		string text = string.Empty;
		// BitConverter produces pairs such as "0A-1B"; the dashes are removed before lowercasing.
		text = BitConverter.ToString(array).Replace("-", string.Empty).ToLower();
		return text.PadLeft(32, '0');
	}

	private void FindActiveServer()
	{
		//Find active server
		for (int i = 0; i < this.ServerAddresses.Count; i++)
		{
			// Every address is probed at once, so the winner is the first to finish without error,
			// not the first in the list. An empty list leaves no active server, and then every
			// request fails.
			var www = new WWW(this.ServerAddresses[i]);
			WWW w = www;
			base.StartCoroutine(this.CheckServer(w, delegate (bool success, string url)
			{
				// Keeps the first successful address; later successes are ignored.
				if (success && string.IsNullOrEmpty(this.ActiveServerAddress))
				{
					this.ActiveServerAddress = url;
				}
			}));
		}
	}

	private IEnumerator CheckServer(WWW www, Action<bool, string> onFinish)
	{
		// Waits a frame at a time until the probe finishes or fails, then reports the probed URL
		// with the result.
		while (!www.isDone && string.IsNullOrEmpty(www.error))
		{
			yield return null;
		}
		if (www.error != null)
		{
			onFinish(false, www.url);
		}
		else
		{
			onFinish(true, www.url);
		}
		www.Dispose();
	}

	private bool CheckIfServerIsActive(PHPBinding.ServerEventHandler callback)
	{
		// Reports "No Active server" through the callback and returns false while no probe has
		// succeeded.
		if (string.IsNullOrEmpty(this.ActiveServerAddress))
		{
			callback(false, "No Active server", null);
			return false;
		}
		return true;
	}

	private bool CheckIfServerIsActive(Action<bool, Texture2D> callback)
	{
		// Texture variant: reports failure with a null texture.
		if (string.IsNullOrEmpty(this.ActiveServerAddress))
		{
			callback(false, null);
			return false;
		}
		return true;
	}
}

/*
 * Simulates local players in the editor. LoadUserDataOnStart adds player 0 and then one more
 * player for each extra connected joystick. Players are trimmed when a joystick disconnects
 * outside gameplay or when level 1 loads. Load and Save keep each player's preferences in
 * PlayerPrefs under "ProfileData" plus the profile ID. Once initialized, Update locks and hides
 * the cursor and disables player 0's mouse whenever any joystick is connected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Gameplay;
using Rewired;

		public class EditorPlayersController : MonoBehaviour
		{
			[SerializeField]
			private List<Texture2D> EditorPlayerAvatars = null;
			[SerializeField]
			private List<string> EditorPlayerUrls = null;
			
			/// <summary>
			/// Set only by LoadUserDataOnStart. It gates the level-load trim and the cursor
			/// handling in Update.
			/// </summary>
			private bool initialized = false;

			public void LoadUserDataOnStart()
			{
				initialized = true;
	
				PlayersControllerProxy.Instance.AddNewPlayer(0);
				
				// Attach to the controller connected/disconnected events
				ReInput.ControllerConnectedEvent += OnControllerConnected;
				ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
		
				// Covers joysticks that were already connected, since the events only report later
				// changes.
				AddEditorPlayers();
			}
			
			#region Load/Save
			public void Load(ulong accountID, int playerID)
			{	
				Gameplay.Player player = GameplayController.players.Find(x => x.profile.ID == accountID);
				
				// An unknown account skips the preference load and customization spawn. The mapped
				// player's settings still load and the wheel check still runs.
				if(player != null)
				{	
					//Load settings
					if(PlayerPrefs.HasKey("ProfileData" + player.profile.ID))
						player.preffsController.Deserialize(PlayerPrefs.GetString("ProfileData" + player.profile.ID));
					
					player.SpawnCustomizationRoot();
					PlayersControllerProxy.OnPlayerAdded(playerID);
				}
				
				GameplayController.MapPlayer(playerID).settings.Load();
				
				PlayersControllerProxy.Instance.CheckIsAnyoneHasWheel();
			}
			
			/// <summary>
			/// Writes under the same key Load reads. Nothing is written for an unknown account.
			/// </summary>
			public void Save(ulong accountID, byte[] dataToSave)
			{
				Gameplay.Player player = GameplayController.players.Find(x => x.profile.ID == accountID);
				
				if(player != null)
				{
					string preffsStringData = player.preffsController.SerializeToString();
					
					PlayerPrefs.SetString("ProfileData" + player.profile.ID, preffsStringData);
				}
				
			}
			
			/// <summary>
			/// Toggles a player, adding one for an unknown ID and removing an existing one.
			/// </summary>
			private void CloneEditorPlayer(ulong id)
			{
				Gameplay.Player player = GameplayController.players.Find(x => x.profile.ID == id);

                if (player == null)
                {
                    PlayersControllerProxy.Instance.AddNewPlayer(id);
                }
                else
                {
                    PlayersControllerProxy.Instance.RemovePlayer(id);
                }
			}
			#endregion
			
			public XboxPlayerProfile GetPlayerProfile(ulong id)
			{
				var playerProfile = new XboxPlayerProfile();

				playerProfile.IsEditorPlayer = true;
				playerProfile.IsEmpty = false;
				playerProfile.ApplicationDisplayName = string.Format("Player {0}", (int)id);
				playerProfile.GameDisplayName = string.Format("Player {0}", (int)id);
				playerProfile.ID = id;
				playerProfile.IsGuest = false;
				playerProfile.IsSignedIn = true;
				playerProfile.OnlineID = UnityEngine.Random.Range(0, 100).ToString();
				playerProfile.UID = id.ToString();
				// Both inspector lists are indexed by ID, so each needs an entry for every player
				// ID in use.
				playerProfile.PictureUrl = new Uri(EditorPlayerUrls[(int)id]);
				playerProfile.PlayerPicture = EditorPlayerAvatars[(int)id];
				// OnlineID is random, and this flag is true in about 30 percent of calls.
				playerProfile.IsSignedInLiveUser = UnityEngine.Random.Range(0, 100) < 30 ? true : false;
				// IsGuest was set false above, so SponsorId is always -1.
				playerProfile.SponsorId = playerProfile.IsGuest ? (int)playerProfile.ID : -1;

				return playerProfile;
			}

			private void AddEditorPlayers()
			{
				if(ReInput.controllers.joystickCount > GameplayController.players.Count)
				{
					var start = GameplayController.players.Count;
					// Starting from 1 player with 3 joysticks, i runs 0 and 1 and IDs 1 and 2 are
					// added, leaving IDs 0 to joystickCount-1.
					for(int i=start-1; i < ReInput.controllers.joystickCount-1; i++) {
						PlayersControllerProxy.Instance.AddNewPlayer((ulong) i+1);
					}
				}
			}

			private void RemoveEditorPlayers()
			{
				if(GameplayController.players.Count > 1)
				{
					if(ReInput.controllers.joystickCount < GameplayController.players.Count)
					{
						var count = GameplayController.players.Count;
						var joysticksCount = ReInput.controllers.joystickCount;
						// With 4 players and 2 joysticks, IDs 2 and 3 are removed.
						for(int i = Math.Max(joysticksCount, 1); i < count; i++)
						{
							PlayersControllerProxy.Instance.RemovePlayer((ulong) i);
						}
					}
				}
			}

			private void OnControllerConnected(ControllerStatusChangedEventArgs args)
			{
				AddEditorPlayers();
				PlayersControllerProxy.Instance.CheckIsAnyoneHasWheel();
			}

			private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
			{
                // During gameplay a disconnect keeps its player, but the wheel check still runs.
                if (!GameplayController.inGamePlay)
                {
                    RemoveEditorPlayers();
                }
                PlayersControllerProxy.Instance.CheckIsAnyoneHasWheel();
			}

			/// <summary>
			/// Unity sends this message after a scene loads. Level 1 trims players down to the
			/// joystick count.
			/// </summary>
			private void OnLevelWasLoaded(int level)
			{
				if(level == 1 && initialized)
				{
					RemoveEditorPlayers();
				}
			}
			
			void Update()
			{
				if(initialized)
				{
					// Checked every frame, so plugging in a pad switches to pad mode at once.
					if(ReInput.controllers.joystickCount > 0)
					{
						ReInput.players.Players[0].controllers.Mouse.enabled = false;
						Cursor.lockState = CursorLockMode.Locked;
						Cursor.visible = false;
					}
					else
					{
						ReInput.players.Players[0].controllers.Mouse.enabled = true;
						Cursor.lockState = CursorLockMode.None;
						Cursor.visible = true;
					}
				}
			}
		}

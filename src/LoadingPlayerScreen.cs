/*
 * Shows a loading overlay and blocks Rewired input while player data loads from Xbox storage or
 * the Steam player controller. Each start event increments a counter and each end, failure or
 * success decrements it. The panel hides and input returns only when the count reaches zero or
 * below, so overlapping loads keep the overlay up until the last one ends.
 */
using UnityEngine;
using LannoRen.Layout;

public class LoadingPlayerScreen : MonoBehaviour, IPreAwake
{

    public Panel LoadingPlayerPanel;
    private Rewired.InputManager eventSystem;
    private int LoadingPlayersCounter=0;
    /// <summary>
    /// Subscribes to both sources and finds the scene's Rewired InputManager, which Show and Hide
    /// toggle.
    /// </summary>
    public void PreAwake()
    {
        if (XboxStorageManager.instance != null)
        {
            XboxStorageManager.instance.OnLoadingStarted += ShowLoadingPlayer;
            XboxStorageManager.instance.OnLoadFailed += HideLoadingPlayer;
            XboxStorageManager.instance.OnLoadSuccess += HideLoadingPlayer;
        }
        SteamPlayersController.OnLoadEnded += HideLoadingPlayer;
        SteamPlayersController.OnLoadingStarted += ShowLoadingPlayer;
        eventSystem = FindObjectOfType<Rewired.InputManager>();
    }

    void OnDisable()
    {
        if (XboxStorageManager.instance != null)
        {
            XboxStorageManager.instance.OnLoadingStarted -= ShowLoadingPlayer;
            XboxStorageManager.instance.OnLoadFailed -= HideLoadingPlayer;
            XboxStorageManager.instance.OnLoadSuccess -= HideLoadingPlayer;
        }
        SteamPlayersController.OnLoadEnded -= HideLoadingPlayer;
        SteamPlayersController.OnLoadingStarted -= ShowLoadingPlayer;
    }

    private void ShowLoadingPlayer(int playerID)
    {
        LoadingPlayerPanel.Activate(false);
        eventSystem.enabled = false;
        LoadingPlayersCounter++;
    }

    private void HideLoadingPlayer(int playerID)
    {
        LoadingPlayersCounter--;
        if(LoadingPlayersCounter <= 0)
        {
            LoadingPlayerPanel.Deactivate(false);
            eventSystem.enabled = true;
        }
    }
    /// <summary>
    /// Same as the other overload; this signature lets it subscribe to events that also pass a byte
    /// array, which is ignored.
    /// </summary>
    private void HideLoadingPlayer(byte[] data, int playerID)
    {
        LoadingPlayersCounter--;
        if (LoadingPlayersCounter <= 0) {
            LoadingPlayerPanel.Deactivate(false);
            eventSystem.enabled = true;
        }
    }
}

/*
 * Prepares the main menu for the players GameplayController already holds. PreAwake clears their
 * old delegates and spawns customization roots for at most four. It then initializes input
 * assignment, loads user data, sets presence, and points the menu root at the main player and the
 * garage panel at the car positions before initializing levels. While the component is enabled,
 * any player add or remove re-reads the main player into the menu root.
 */
using UnityEngine;
using LannoRen.Functionality;
using Gameplay;

public class MenuPlayerBinder : MonoBehaviour, IPreAwake
{
    public MainMenuGUIRoot mainMenuGUIRoot;
    public CustomizationRootPositions customizationRootPositions;

    public void PreAwake()
    {
        foreach (var player in GameplayController.players)
        {
            if (player != null)
            {
                player.ClearDelegates();
            }
        }
        if(GameplayController.players.Count > 0) {
            // Mathf.Min caps the loop at four, so six players spawn roots for indices 0 to 3 only.
            for (int i = 0; i < Mathf.Min(GameplayController.players.Count, 4); i++)
                GameplayController.MapPlayer(i).SpawnCustomizationRoot();
        }

        RewiredInputAssign.Initialize();

        Singleton<PlayersControllerProxy>.Instance.LoadUserDataOnStart();

        XboxDataPlatformAndLiveServices.instance.SetPresenceStringsForAll("InMenu");
        mainMenuGUIRoot.player = GameplayController.mainPlayer;

        customizationRootPositions.UpdatePositions();
        var gp = transform.parent.GetComponentInChildren<LannoRen.Functionality.Customization.GaragePanel>(true);
        gp.carPositions = customizationRootPositions;

        LevelsManager.instance.Inicialize();
    }

    public void OnEnable()
    {
        PlayersControllerProxy.OnPlayerAdded += OnPlayerModified;
        PlayersControllerProxy.OnPlayerRemoved += OnPlayerModified;
    }
    public void OnDisable()
    {
        PlayersControllerProxy.OnPlayerAdded -= OnPlayerModified;
        PlayersControllerProxy.OnPlayerRemoved -= OnPlayerModified;
    }
    void OnPlayerModified(int id)
    {
        mainMenuGUIRoot.player = GameplayController.mainPlayer;
    }
}

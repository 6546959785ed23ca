/*
 * Start-up scene script that hides and confines the cursor and sends the game to the main menu
 * through the async loader scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using LannoRen.Layout;

public class GameLoader : MonoBehaviour
{
	public SmartExtButton skipButton;

	void Awake()
	{
		Cursor.lockState = CursorLockMode.Confined;
		Cursor.visible = false;
	}

	[SmartEventBinding]
	void Skip()
	{
		// The target must be set before the loader scene loads, because that scene's Start reads
		// it.
		ScenesController.sceneToLoad = "Main Menu";
		SceneManager.LoadScene("Async Scene Loader");
	}

	public void LoadMainMenu()
	{
		ScenesController.sceneToLoad = "Main Menu";
		SceneManager.LoadScene("Async Scene Loader");
	}
}

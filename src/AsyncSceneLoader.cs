/*
 * Loading-screen coroutine that loads ScenesController.sceneToLoad in the background with
 * activation held back and publishes a static progress value from 0 to 1. Short loads are padded
 * so the bar takes about two seconds. The two static callbacks fire just before and just after
 * activation is allowed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AsyncSceneLoader : Singleton<AsyncSceneLoader>
{
	public static float progress = 0;
	public static Action onLoadScene;
	public static Action onSceneWillBeLoadedSoon;

	private AsyncOperation asyncScene;
	private float fakeTime = 2.0f;

	IEnumerator Start()
	{
		progress = 0f;
		float lastTime = Time.realtimeSinceStartup;
		asyncScene = SceneManager.LoadSceneAsync(ScenesController.sceneToLoad);
		asyncScene.allowSceneActivation = false;

		// While allowSceneActivation is false, Unity stops the operation's progress at 0.9, so
		// this loop ends there.
		while (!asyncScene.isDone && progress < 0.9f)
		{
			progress = asyncScene.progress;

			yield return null;
		}

		float loadingTime = Time.realtimeSinceStartup - lastTime;

		float timeScale = 1.0f;
		if (loadingTime < fakeTime && loadingTime > 0.0f)
		{
			// The remaining 0.1 takes 1 / timeScale seconds. A 0.5 s load gives timeScale 1/1.5,
			// which pads 1.5 s. A load of 2 s or more keeps timeScale at 1 and adds one second.
			timeScale = 1.0f / (fakeTime - loadingTime);
		}

		while (progress < 1.0f)
		{
			progress += timeScale * Time.unscaledDeltaTime * 0.1f;
			yield return null;
		}

		if (ScenesController.sceneToLoad != "Main Menu")
		{
			yield return new WaitForEndOfFrame();
		}

		if (onSceneWillBeLoadedSoon != null)
			onSceneWillBeLoadedSoon.Invoke();

		asyncScene.allowSceneActivation = true;

		progress = 1.0f;

		if (onLoadScene != null)
			onLoadScene.Invoke();

		yield return null;
	}

}

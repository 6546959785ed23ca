/*
 * Captures one frame from the attached Camera into a readable texture. Start aims the camera at a
 * screen-sized render texture. InitScreenCapture arms the grab flag, stores the callback and
 * renders. An end-of-frame coroutine then copies the render texture into grabTexture and fires the
 * callback once.
 */
using System.Collections;
using UnityEngine;

public class CaptureScreenCamera : SingletonBehaviour<CaptureScreenCamera>
{
	bool grab;
	Texture2D grabTexture;
	System.Action<Texture2D> onScreenTaken;

	private Camera _camera;

	RenderTexture rt;

	void Start()
	{
		// Sized to the screen at start; both textures are resized later if the screen size changes.
		rt = new RenderTexture(Screen.width, Screen.height, 24);
		rt.Create();
		grabTexture = new Texture2D(Screen.width, Screen.height);
		_camera = GetComponent<Camera>();
		_camera.targetTexture = rt;
	}

	public void InitScreenCapture(System.Action<Texture2D> callback)
	{
		grab = true;
		onScreenTaken = callback;
		if (grabTexture.width != Screen.width ||
		    grabTexture.height != Screen.height)
		{
			grabTexture.Resize(Screen.width, Screen.height);
			_camera.targetTexture = null;
			rt.Release();
			Destroy(rt);
			rt = new RenderTexture(Screen.width, Screen.height, 24);
			rt.Create();
			_camera.targetTexture = rt;
		}
		// Started before Render, so the read waits for end of frame. A second call in the same
		// frame replaces the callback, and the extra read finds grab false and returns.
		StartCoroutine(RenderFrame());
		_camera.Render();
	}

	IEnumerator RenderFrame()
	{
		yield return new WaitForEndOfFrame();
		RenderToTexture();
	}

	void RenderToTexture()
	{
		if (grab)
		{
			Debux.Log(Screen.width + "-" + Screen.height + "         " + rt.width + "-" + rt.height + "          " + grabTexture.width + "-" + grabTexture.height);
			RenderTexture.active = rt;
			grabTexture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
			RenderTexture.active = null;
			grabTexture.Apply();
			grab = false;

			if (onScreenTaken != null)
			{
				onScreenTaken(grabTexture);
				onScreenTaken = null;
			}
		}
	}
}

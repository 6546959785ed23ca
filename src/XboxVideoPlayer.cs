/*
 * Plays a movie from streaming assets through a hardware video plugin onto this object's renderer.
 * SetupPlayback makes a BGRA texture of the movie size, tints the material black and passes the
 * texture's native pointer to the plugin. BeginPlaybackTimeDelayed then waits, registers the
 * finish callback, starts the video with the AudioSource and removes the tint.
 * EndPlaybackAndFadeOut stops audio, holds, fades to black and loads the main menu. Static
 * callbacks reach the instance through gSelf.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityAOT;
using UnityEngine.Rendering;
using HardwareVideo;

public class XboxVideoPlayer : MonoBehaviour
{
	public GameLoader
		m_gameLoader;

	public string
		m_movieFileName;

	/// <summary>
	/// Only m_postPlaybackFadeTime has a default, 1 second; the other two start at 0 unless set in
	/// the inspector.
	/// </summary>
	public float
		m_prePlaybackDelayTime, m_postPlaybackHoldTime, m_postPlaybackFadeTime = 1.0f;

	public int
		m_movieWidth, m_movieHeight;

	static HardwareVideo.OnPlaybackFinishDelegate
		gOnPlaybackFinish;

	static XboxVideoPlayer
		gSelf;

	bool
		m_issuePluginEvent, m_isPlaying, m_isPaused,
		m_playbackJustFinished, m_initialized;

	Texture2D
		m_videoTexture;

	private XboxVideoPlayer()
	{
	}

	void Start () 
	{
	}

	void OnDestroy()
	{
		if (m_videoTexture != null)
		{
			HardwareVideoPlugin.Video_Shutdown();
			Destroy(m_videoTexture);
			m_videoTexture = null;
		}
	}

	[MonoPInvokeCallback(typeof(OnPlaybackShutdownDelegate))]
	static void OnPlaybackShutdown(int eventId)
	{
		HardwareVideoPlugin.Video_Shutdown();
	}

	bool SetupPlayback()
	{
		Texture2D newTex = new Texture2D(m_movieWidth, m_movieHeight, TextureFormat.BGRA32, false);
		newTex.filterMode = FilterMode.Point;
		newTex.Apply();
		m_videoTexture = newTex;

		GetComponent<Renderer>().material.color    = Color.black;
		GetComponent<Renderer>().material.mainTexture      = newTex;
		// A y scale of -1 flips the texture vertically on the mesh.
		GetComponent<Renderer>().material.mainTextureScale = new Vector2(1.0f, -1.0f);

		String fullPath = System.IO.Path.Combine(Application.streamingAssetsPath, m_movieFileName);
		int status = HardwareVideoPlugin.Video_PlaybackInit(fullPath, m_movieWidth, m_movieHeight, newTex.GetNativeTexturePtr());

		return (status == 0);
	}
	
	IEnumerator BeginPlaybackTimeDelayed()
	{
		yield return new WaitForSeconds(m_prePlaybackDelayTime);
		
		HardwareVideoPlugin.Video_SetPlaybackFinishCallback(gOnPlaybackFinish);
		
		// Starting at AudioSettings.dspTime ties video time to the audio clock that the
		// AudioSource plays on.
		HardwareVideoPlugin.Video_PlaybackPlay(AudioSettings.dspTime);
		
		if (GetComponent<AudioSource>())
			GetComponent<AudioSource>().Play();
		
		GetComponent<Renderer>().material.color = Color.white;
		
		m_isPlaying = true;
	}
		
	void Update () 
	{
	}
	
	IEnumerator CallPluginAtEndOfFrames()
	{
		while (m_issuePluginEvent)
		{
			yield return new WaitForEndOfFrame();
			GL.IssuePluginEvent(HardwareVideoPlugin.Video_GetHardwareVideoRenderEventCallback(), 1337);
		}
	}

	IEnumerator EndPlaybackAndFadeOut()
	{
		if (GetComponent<AudioSource>())
			GetComponent<AudioSource>().Stop();

		GL.IssuePluginEvent(HardwareVideoPlugin.Video_GetHardwareVideoRenderEventCallback(), 2338);

		yield return new WaitForSeconds(m_postPlaybackHoldTime);

		float startTime = Time.time;
		float t = 0;

		while (t < 1.0f)
		{
			// Fraction of the fade elapsed, clamped to 1: with a 2 s fade, 0.5 s in gives t =
			// 0.25, a tint three quarters white.
			t    = Mathf.Clamp((Time.time - startTime) / m_postPlaybackFadeTime, 0, 1.0f);

			GetComponent<Renderer>().material.color = Color.Lerp(Color.white, Color.black, t);

			yield return null;
		}

		m_gameLoader.LoadMainMenu();
	}

	[MonoPInvokeCallback(typeof(OnPlaybackFinishDelegate))]
	public static void OnPlaybackFinish()
	{
		gSelf.m_playbackJustFinished = true;
	}
}

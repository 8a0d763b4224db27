// Stand-in for the video plug-in: MediaPlayerCtrl simulates a decoder on the engine's frame clock
// (states, position, buffering and its callbacks; no picture is decoded), and SeekBarCtrl shows its
// position on a slider.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }
	public enum MEDIAPLAYER_ERROR { FILE_NOT_FOUND }

	/// <summary>The length of every clip, in seconds; the host's part may set it.</summary>
	public static float clipLength = 10f;

	public string m_strFileName = "";
	public bool m_bAutoPlay = true;
	public bool m_bPauseUpdateTexture;
	public GameObject[] m_TargetMaterial;

	public Action OnReady, OnEnd, OnVideoFirstFrameReady;
	public Action<MEDIAPLAYER_ERROR, MEDIAPLAYER_ERROR> OnVideoError;

	readonly Texture2D videoTexture = new Texture2D { name = "video" };
	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	float position, buffered;
	bool loading, firstFrameShown;

	bool Loaded => m_strFileName != "" && state != MEDIAPLAYER_STATE.NOT_READY && state != MEDIAPLAYER_STATE.ERROR;

	public void Load(string url)
	{
		m_strFileName = url;
		state = MEDIAPLAYER_STATE.NOT_READY;
		position = 0;
		buffered = url.StartsWith("file://") ? clipLength : 0;
		loading = true;
		firstFrameShown = false;
	}

	void Update()
	{
		if (loading)
		{
			loading = false;
			if (m_strFileName.StartsWith("file://") && !File.Exists(m_strFileName.Substring("file://".Length)))
			{
				state = MEDIAPLAYER_STATE.ERROR;
				OnVideoError?.Invoke(MEDIAPLAYER_ERROR.FILE_NOT_FOUND, MEDIAPLAYER_ERROR.FILE_NOT_FOUND);
				return;
			}
			state = MEDIAPLAYER_STATE.READY;
			OnReady?.Invoke();
			if (m_bAutoPlay) Play();
			return;
		}
		if (Loaded && state != MEDIAPLAYER_STATE.STOPPED) buffered = Math.Min(clipLength, buffered + 3 * Time.deltaTime);
		if (state != MEDIAPLAYER_STATE.PLAYING) return;
		position = Math.Min(clipLength, position + Time.deltaTime);
		if (!m_bPauseUpdateTexture)
			foreach (var target in m_TargetMaterial) target.GetComponent<Renderer>().material.mainTexture = videoTexture;
		if (position >= clipLength)
		{
			state = MEDIAPLAYER_STATE.END;
			OnEnd?.Invoke();
		}
	}

	public void Play()
	{
		if (state != MEDIAPLAYER_STATE.READY && state != MEDIAPLAYER_STATE.PAUSED && state != MEDIAPLAYER_STATE.STOPPED) return;
		state = MEDIAPLAYER_STATE.PLAYING;
		if (firstFrameShown) return;
		firstFrameShown = true;
		OnVideoFirstFrameReady?.Invoke();
	}

	public void Pause()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void Stop()
	{
		if (!Loaded) return;
		state = MEDIAPLAYER_STATE.STOPPED;
		position = 0;
	}

	public void UnLoad()
	{
		m_strFileName = "";
		state = MEDIAPLAYER_STATE.NOT_READY;
		loading = false;
		position = buffered = 0;
	}

	public MEDIAPLAYER_STATE GetCurrentState() => state;
	public int GetDuration() => Loaded ? (int)(clipLength * 1000) : 0;
	public int GetSeekPosition() => (int)(position * 1000);
	public void SeekTo(int milliseconds) => position = Math.Clamp(milliseconds / 1000f, 0, clipLength);
	public float GetSeekBarValue() => Loaded ? position / clipLength : 0;

	public void SetSeekBarValue(float value)
	{
		if (Loaded) position = Mathf.Clamp01(value) * clipLength;
	}

	/// <summary>How much of the clip is buffered, in percent.</summary>
	public int GetCurrentSeekPercent() => Loaded ? (int)(buffered * 100 / clipLength) : 0;
}

public class SeekBarCtrl : MonoBehaviour
{
	public MediaPlayerCtrl m_srcVideo;
	public Slider m_srcSlider;

	void Update()
	{
		m_srcSlider.value = m_srcVideo.GetSeekBarValue();
	}
}

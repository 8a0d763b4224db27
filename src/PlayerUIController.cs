/*
 * Drives video playback for a VR and 2D player: it picks a stream from a video's media list, loads
 * it into MediaPlayerCtrl, and passes progress, state and resolution changes to each PlayerUI.
 * Update polls the player every frame, reports playback in 5% steps to Manager and feeds state
 * into StateUpdate, which finishes a resolution switch by reseeking once the new stream plays.
 * Next and previous videos come from Manager, either cached when a video starts or parsed from
 * JSON on demand. View mode changes go through GvrViewer, and the camera culling mask follows at
 * the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VideoUserProfile
{
	public string name;
	public string info;
	public string avatar_url;
}

public class VideoUserInfo
{
	public int uid;
	public string username;
	public string thumbnail;
	public string info;
	public bool is_creator;
	public bool is_vip;
	public int vip_days_left;
	public int video_count;
	public int video_like_count;
	public VideoUserProfile profile;

}

public class VideoCategoryInfo
{
	public int uid;
	public string name;
	public string thumbnail;
	public List<VideoTagInfo> tags;
}

public class VideoTagInfo
{
	public int uid;
	public string name;
}

public class VideoUrl
{
	public int resolution;
	public string name;
	public long size;
	public string url;
	public string name_short;
}

public class VideoInfo
{
	public int uid;
	public int video_id;
	public string title;
	public string info;
	public Dictionary<string, string> urls;
	public List<VideoUrl> media;
	public Dictionary<string, string> thumbnail;
	public bool is_stereo;
	public double duration;
	public int like_count;
	public bool have_i_liked;
	public int comment_count;
	public ulong view_count;
	public List<VideoCategoryInfo> categories;
	public VideoUserInfo user;
}

public class PlayerUIController : MonoBehaviour {

	/// <summary>
	/// Value 1 maps to mode 1 of ToggleViewMode(int), which forces 2D.
	/// </summary>
	public enum VIEW_MODE { MONOSCOPIC = 1 }

	bool controlDisappeared = false;
	public PlayerPlayPauseButton buttonPlayPause = null;
	public Slider progress = null;
	public GameObject imageLoading;
	public MediaPlayerCtrl playerCtrl;
	public PlayerReticleGaze reticleGaze;
	public PlayerReticle reticle;
	bool shouldShowControl = false;
	public CanvasGroup playerControllerCanvas;
	public PlayerUI[] playerUI;
	public Transform headTransform;
	public Texture2D defaultVideoTexture;
	public MeshFilter leftSphere;
	public MeshFilter rightSphere;
	public MeshRenderer leftSphereRenderer;
	public MeshRenderer rightSphereRenderer;
	public Material leftMaterial;
	public Material rightMaterial;
	public Material normalMaterial;

	bool VRModeEnabled = true;

	public const int errorPlayer = 10000;
	public const int errorLoad = 10001;
	public const int errorNotSupported = 10099;

	/// <summary>
	/// Index into the sorted media list of the playing stream; -1 means none was chosen and -2
	/// means a local entry.
	/// </summary>
	int selectedResolution = 0;

	int defaultVideoResolution = 0;
	int highestResolution = 0;

	public static PlayerUIController instance = null;
	MediaPlayerCtrl.MEDIAPLAYER_STATE state;
	bool changingRes = false;

	VideoInfo currentVideoInfo = null;
	VideoInfo nextVideoInfo = null;
	VideoInfo prevVideoInfo = null;

	float lastChangeVideoTime = 0.0f;
	float lastToggleViewModeTime = 0.0f;

	int mainCullingMask = 0;

	/// <summary>
	/// Playback position captured before a resolution switch; StateUpdate seeks to it once the
	/// reloaded stream reaches PLAYING, then zeroes it.
	/// </summary>
	int reseekPos = 0;
	int lastSelectedResolution = 0;

	/// <summary>
	/// One flag per 5% step from 0 to 100 inclusive, so each step is reported to Manager at most
	/// once per video; TryPlay clears them.
	/// </summary>
	bool [] progressPoints = new bool[21];

	void Awake()
	{
		instance = this;

		highestResolution = Manager.NativeGetHighestResolution();
	}

	// Use this for initialization
	void Start () {
		playerCtrl.OnVideoFirstFrameReady = OnPlayerFirstFrameReady;
		playerCtrl.OnEnd = OnPlayerPlayEnd;
		playerCtrl.OnReady = OnPlayerReady;
		playerCtrl.OnVideoError = OnPlayerError;
		// Seeded with the opposite of GvrViewer's flag, so the first Update sees a change and
		// calls OnVRModeChanged to set PlayerUI visibility and the reticle.
		VRModeEnabled = ! GvrViewer.Instance.VRModeEnabled;

		mainCullingMask = Camera.main.cullingMask;
	}

	void OnPlayerError(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra) {
	}
	
	// Update is called once per frame
	void Update () {



		if (GvrViewer.Instance.VRModeEnabled != VRModeEnabled) {
			VRModeEnabled = GvrViewer.Instance.VRModeEnabled;
			OnVRModeChanged();
		}

		float currentSeek = playerCtrl.GetSeekBarValue();
		var state = playerCtrl.GetCurrentState();
		int seekPos = playerCtrl.GetCurrentSeekPercent();

		// Local files get a seek percent of 100, so they never count as lagging behind playback in
		// the PlayerUI call below.
		if (playerCtrl.m_strFileName.StartsWith("file://")) {
			seekPos = 100;
		}

		var vr = GvrViewer.Instance.VRModeEnabled;

		#region VideoProgressReport
		if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			// Maps the seek bar value to a 5% bucket: 0.37 gives tmit 7.4, ti 7, and reports 35.
			// Bucket 20 is hit only once the value reaches 1.0.
			float tmit = (currentSeek * 100 / 5);
			int ti = Mathf.FloorToInt(tmit);
			if (tmit - ti >= 0 && ti >= 0 && ti < progressPoints.Length) {
				if (!progressPoints [ti]) {
					progressPoints [ti] = true;
					Manager.NativeOnVideoProgress (ti * 5, vr);
				}
			}
		}
		#endregion


		// Passes the freshly read state; the local variable shadows the field, which StateUpdate
		// compares against and then updates.
		StateUpdate (state);

		for (int i=0; i<playerUI.Length; ++i) {

			if (playerUI [i] != null && playerUI[i].gameObject.activeInHierarchy) {
				// The last argument is true when the seek percent trails the current position
				// expressed as a percentage.
				playerUI[i].OnUpdate(currentSeek, state, vr, seekPos < currentSeek * 100.0f);
			}

		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			Manager.instance.BackToNativeUI ();
		}
	}

	void LateUpdate() {
		
	}

	void StateUpdate(MediaPlayerCtrl.MEDIAPLAYER_STATE newState) {

		// Once the player's seek percent reaches the seek bar position after a reseek, texture
		// updates resume, ending the freeze set in ChangeVideoResolution.
		if (changingRes && playerCtrl.GetCurrentSeekPercent() >= playerCtrl.GetSeekBarValue() * 100.0f) {
			playerCtrl.m_bPauseUpdateTexture = false;
			changingRes = false;
			Debug.Log ("PauseUpdate = false");
		}

		if (newState != state) {
			
			if (newState == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
				// The saved position is applied only once the new stream reaches PLAYING, since
				// seeking before that point is not done here. A reload from position zero has nothing
				// to seek but still waits here to unfreeze the texture.
				if (reseekPos > 0) {
					playerCtrl.SeekTo(reseekPos);
					Debug.Log ("Reseek to: " + reseekPos);
					changingRes = true;
					reseekPos = 0;
				} else if (playerCtrl.m_bPauseUpdateTexture) {
					changingRes = true;
				}
			}

			state = newState;
		}

	}

	int SortResolutionList(VideoUrl a, VideoUrl b) {
		return a.resolution.CompareTo(b.resolution);
	}

	public void PlayVideo(VideoInfo videoInfo) 
	{
		TryPlay (videoInfo);
	}

	void TryPlay(VideoInfo videoInfo) {
		
		if (videoInfo != null) {
			
			// Stops and unloads the previous stream first; currentVideoInfo is then set even if
			// this method returns early below.
			StopPlaying ();
			string playingUrl = string.Empty;

			currentVideoInfo = videoInfo;
			selectedResolution = -1;

			if (videoInfo.media == null) {
				Debug.Log ("VideoInfo.media is null");
				return;
			}else{

				videoInfo.media.Sort(SortResolutionList);

				defaultVideoResolution = Manager.NativeGetDefaultResolution();

				// An exact match to the native default resolution selects that index, the last one
				// if several match; an entry named local overrides it with -2 and its url, and
				// ends the scan.
				for (int k1 = 0; k1 < videoInfo.media.Count; k1++) {
					if (videoInfo.media [k1].resolution == defaultVideoResolution) {
						selectedResolution = k1;
					}
					if (videoInfo.media [k1].name == "local") {
						selectedResolution = -2;
						playingUrl = videoInfo.media [k1].url;
						break;
					}
				}

				if (selectedResolution == -1) {
					// Without an exact match, this takes the highest resolution below the default:
					// for [480, 720, 1080] and a default of 900 it picks index 1 (720). If every
					// entry is above the default, selection stays -1 and playback is abandoned.
					for (int k2 = (videoInfo.media.Count - 1); k2 >= 0; k2--) {
						if (videoInfo.media [k2].resolution < defaultVideoResolution) {
							selectedResolution = k2;
							break;
						}
					}
				}
				

				if (selectedResolution >= 0) {
					playingUrl = videoInfo.media[selectedResolution].url;
					Debug.Log ("selected resolution: " + videoInfo.media[selectedResolution].resolution);
				}else if(selectedResolution == -2){
					Debug.Log ("selected resolution: local");
				}else {
					Debug.Log ("selected resolution not correct");
					return;
				}
			
				playingUrl = playingUrl.Replace("\\", string.Empty);

				if (!playingUrl.Contains ("://")) {
					playingUrl = "file://" + playingUrl;
				}

				playerCtrl.Load (playingUrl);
				playerCtrl.m_bAutoPlay = true;

				reseekPos = 0;

				Manager.instance.UpdateCurrentIndexWithVideoInfo (videoInfo);

				for (int i = 0; i < progressPoints.Length; ++i) {
					progressPoints [i] = false;
				}

				// Renderers are looked up from the sphere mesh filters only when not assigned;
				// stereo videos get separate left and right materials, others share
				// normalMaterial.
				if (leftSphereRenderer == null || rightSphereRenderer == null) {
					leftSphereRenderer = leftSphere.GetComponent<MeshRenderer>();
					rightSphereRenderer = rightSphere.GetComponent<MeshRenderer>();
				}

				if (videoInfo.is_stereo) {
					leftSphereRenderer.material = leftMaterial;
					rightSphereRenderer.material = rightMaterial;
				} else {
					leftSphereRenderer.material = normalMaterial;
					rightSphereRenderer.material = normalMaterial;
				}

				// Caches neighbours from Manager so HasNextVideo, HasPrevVideo and the next and
				// previous methods can use them without parsing JSON.
				nextVideoInfo = Manager.instance.GetNextVideo ();
				prevVideoInfo = Manager.instance.GetPrevVideo ();
				for (int i=0; i<playerUI.Length; ++i) {
					if (playerUI [i] != null) {
						playerUI[i].OnPlayingBegin(videoInfo);
						playerUI[i].OnResolutionChanged(GetCurrentResolutionIndex());
					}
				}
			}
		}
	}

	void OnPlayerFirstFrameReady () {
		imageLoading.SetActive (false);
	}

	void OnVRModeChanged() {
		for (int i=0; i<playerUI.Length; ++i) {
			// Each PlayerUI is shown only if it is flagged for the mode now active.
			playerUI[i].gameObject.SetActive( (playerUI[i].ActiveIn2DMode && !VRModeEnabled) || (playerUI[i].ActiveInVRMode && VRModeEnabled) );
		}

		reticle.gameObject.SetActive(VRModeEnabled);
	}

	void OnPlayerReady() {
	}

	void OnPlayerPlayEnd() {

		try {
		nextVideoInfo = null;
		// Refreshes the next video from Manager's JSON so the UI can offer it at the end;
		// exceptions anywhere here are logged and leave nextVideoInfo null.
		nextVideoInfo = GetNextVideoInfo ();
		for(int i=0; i<playerUI.Length; ++i) {
			if(playerUI[i] != null){
				playerUI[i].OnPlayingEnd(nextVideoInfo);
			}
		}
		// Guarantees the 100% report even when the seek bar never reached 1.0 during playback.
		if (!progressPoints [20]) {
			progressPoints [20] = true;
			Manager.NativeOnVideoProgress (100, GvrViewer.Instance.VRModeEnabled);
		}
		Manager.instance.OnPlayerPlayingEnd();
		} catch(System.Exception e){
			Debug.Log(e.Message);
			Debug.Log(e.StackTrace);
			nextVideoInfo = null;
		}
	}

	VideoInfo GetNextVideoInfo() {

		string jsonStr = Manager.GetNextVideoUrl();

		try{
		// Parse failures are logged and yield null, which callers treat as no neighbour.
		var info = FastJson.Deserialize<VideoInfo>(jsonStr);
			return info;
		}catch(System.Exception e){
			Debug.Log (e.Message);
			Debug.Log (e.StackTrace);
			return null;
		}

	}

	VideoInfo GetPrevVideoInfo() {

		string jsonStr = Manager.GetPrevVideoUrl();

		try{
			var info = FastJson.Deserialize<VideoInfo>(jsonStr);
			return info;
		}catch(System.Exception e){
			Debug.Log (e.Message);
			Debug.Log (e.StackTrace);
			return null;
		}
	}

	public bool HasNextVideo() {
		return ! (nextVideoInfo == null);
	}

	public bool HasPrevVideo() {
		return ! (prevVideoInfo == null);
	}

	public void TryPlayNextVideo(bool user = false) {
		
		// Ignores requests within 0.2 s of the last change, measured in real time; the timestamp
		// is refreshed even when nothing was played.
		if (Time.realtimeSinceStartup - lastChangeVideoTime < 0.2f)
			return;

		// Uses the neighbour cached by TryPlay, falling back to fetching it from Manager; nothing
		// is played or reported if both are null.
		if (nextVideoInfo == null) {
			nextVideoInfo = GetNextVideoInfo();
			if (nextVideoInfo != null) {
				Manager.NativeOnPlayNext(user);
				TryPlay(nextVideoInfo);
			}
		} else {
			Manager.NativeOnPlayNext(user);
			TryPlay(nextVideoInfo);
		}

		lastChangeVideoTime = Time.realtimeSinceStartup;
	}

	public void TryPlayPrevVideo(bool user = false) {

		if (Time.realtimeSinceStartup - lastChangeVideoTime < 0.2f)
			return;
		
		if (prevVideoInfo == null) {
			prevVideoInfo = GetPrevVideoInfo();
			
			if (prevVideoInfo != null) {
				Manager.NativeOnPlayPrev(user);
				TryPlay(prevVideoInfo);
			}
		} else {
			Manager.NativeOnPlayPrev(user);
			TryPlay(prevVideoInfo);
		}

		lastChangeVideoTime = Time.realtimeSinceStartup;
	}


	public int GetCurrentDuration() {
		return playerCtrl.GetDuration ();
	}

	public void ToggleViewMode(VIEW_MODE mode) { ToggleViewMode((int)mode); }

	//mode 0: toggle, mode 1: 2D, mode 2: VR
	public void ToggleViewMode(int mode = 0 ){

		// Uses the same 0.2 s real-time debounce; values other than 0, 1 and 2 leave the mode
		// alone but still rerun the culling update.
		if (Time.realtimeSinceStartup - lastToggleViewModeTime < 0.2f)
			return;
		if (mode == 0) {
			
			GvrViewer.Instance.VRModeEnabled = !GvrViewer.Instance.VRModeEnabled;

		} else if (mode == 1) {
			
			GvrViewer.Instance.VRModeEnabled = false;

		} else if (mode == 2) {
			
			GvrViewer.Instance.VRModeEnabled = true;

		}

		StartCoroutine (ToggleViewModeDelay ());

		lastToggleViewModeTime = Time.realtimeSinceStartup;
	}

	private IEnumerator ToggleViewModeDelay() {
		// Waits for the end of the frame, then sets the main camera's mask to 0 in VR mode and
		// restores the saved mask in 2D.
		yield return new WaitForEndOfFrame ();

		if (!GvrViewer.Instance.VRModeEnabled) {
			Camera.main.cullingMask = mainCullingMask;
		} else {
			Camera.main.cullingMask = 0;
		}
	}

	public void PlayPauseButtonClick() {
		MediaPlayerCtrl.MEDIAPLAYER_STATE state = instance.playerCtrl.GetCurrentState();

		Debug.Log (state);

		if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			playerCtrl.Pause();
			Manager.NativeOnPauseButtonClick();
		}
		else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED || state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED || state == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY) {
			playerCtrl.Play();
			Manager.NativeOnPlayButtonClick();
		}
		else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.END) {
			// At the end of a video, the play button starts the cached next video if there is one.
			if (nextVideoInfo != null) {
				TryPlay (nextVideoInfo);
			}
		}
	}

	public void StopPlaying() {
		playerCtrl.Stop ();
		playerCtrl.UnLoad ();

		currentVideoInfo = null;
	
		// Puts the default texture back on every target renderer so the last frame of the old
		// video does not stay on screen.
		for (int j = 0; j < instance.playerCtrl.m_TargetMaterial.Length; ++j) {
			instance.playerCtrl.m_TargetMaterial[j].GetComponent<Renderer>().material.mainTexture = defaultVideoTexture;
		}

		System.GC.Collect ();
	}
		
	public void ChangeVideoResolution(int resolution) {

		if (resolution == selectedResolution) {
			return;
		}

		// Resolution is an index into the sorted media list; the same index, out-of-range indices,
		// a local entry and any stream above the device's highest resolution are all ignored.
		if (resolution >= 0 && resolution < currentVideoInfo.media.Count) {

			if (currentVideoInfo.media [resolution].name == "local") {
				return;
			}

			Debug.Log ("current reseekPos: " + reseekPos);

			string changingUrl = string.Empty;

			lastSelectedResolution = selectedResolution;

			if(currentVideoInfo.media[resolution].resolution <= highestResolution){
				changingUrl = currentVideoInfo.media[resolution].url;
				selectedResolution = resolution;
			}else{
				return;
			}

			if (changingUrl == string.Empty) {
				changingUrl = currentVideoInfo.media[lastSelectedResolution].url;
			}

			// Saves the position and freezes texture updates before reloading; StateUpdate seeks
			// back once the new stream plays and unfreezes after catching up.
			reseekPos = playerCtrl.GetSeekPosition();

			playerCtrl.m_bPauseUpdateTexture = true;
			Debug.Log ("PauseUpdate = true");
			playerCtrl.Stop();

			playerCtrl.Load(changingUrl);
			playerCtrl.m_bAutoPlay = true;

			int resIndex = GetCurrentResolutionIndex ();

			for (int i = 0; i < playerUI.Length; ++i) {
				playerUI[i].OnResolutionChanged(resIndex);
			}

		}
	}

	public int GetCurrentResolutionIndex() {
		return selectedResolution;
	}

	public int GetHighestResolutioin() {
		return highestResolution;
	}

	/// <summary>
	/// Returns the media list itself, sorted by TryPlay, so its indices match
	/// GetCurrentResolutionIndex; null when no video is loaded.
	/// </summary>
	public List<VideoUrl> GetResolutionList() {
		if (currentVideoInfo != null) {
			return currentVideoInfo.media;
		}
		return null;
	}
}

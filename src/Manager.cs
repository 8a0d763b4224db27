/*
 * Keeps one persistent scene object that links the Unity player to a native Android helper class.
 * Awake allows a single instance across scene loads and creates the Java class handle once, in a
 * static field. Each static wrapper below calls a method on that handle by name; when the handle
 * is null, the wrapper does nothing or returns a fixed fallback. PlayVideo and ToggleVRMode take
 * JSON or a mode code and drive PlayerUIController. GetNextVideo and GetPrevVideo pull JSON from
 * the native side and turn it into VideoInfo objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Manager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake. Later copies destroy themselves, so this stays the first Manager
	/// that ran.
	/// </summary>
	public static Manager instance = null;

	public float fadeInOutTime = 1f;
	public FadeOverlay overlay;
	public VideoInfo currentVideoInfo;
	public GameObject playerRoot;
	public GameObject sceneRoot;
	
	/// <summary>
	/// Shared by every static wrapper below. When it is null, each wrapper skips the native call.
	/// </summary>
	public static AndroidJavaClass helperClass;

	void Awake() {
		
		// Runs before the duplicate check, so a second Manager still sets the rate before it
		// destroys itself.
		Application.targetFrameRate = 90;
	
		// An earlier Manager already exists. This copy destroys itself and returns, so the static
		// instance and the helper handle are not replaced.
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		// Kept across scene loads so that the static instance does not point at a destroyed
		// object.
		DontDestroyOnLoad(gameObject);
		AndroidHelperInit();
	}

	public void UpdateCurrentIndexWithVideoInfo(VideoInfo info) {
		NativeOnPlayingBegin(info.video_id);
	}

	/// <summary>
	/// Creates the Java class handle only when none exists yet. Later calls leave the existing
	/// handle in place.
	/// </summary>
	private static void AndroidHelperInit()
	{
		if (helperClass == null)
		{
			helperClass = new AndroidJavaClass("com.solbedex.evdeza.unity.VEUnityHelper");
			if (helperClass == null)
			{
				Debug.Log("Android helper class cannot be created");
			}
		}
	}
	
	public static void ShowNativeWindow() {
		if (helperClass != null)
		{
			helperClass.CallStatic("ShowNativeWindow");
		}
	}
	
	/// <summary>
	/// Returns the native side's JSON for the next video. Without the helper it returns an empty
	/// string, which GetNextVideo treats as no next video.
	/// </summary>
	public static string GetNextVideoUrl()
	{
		if (helperClass != null)
			return helperClass.CallStatic<string>("GetNextVideoInfo");
		return string.Empty;
	}

	public static string GetPrevVideoUrl()
	{
		if (helperClass != null)
			return helperClass.CallStatic<string>("GetPrevVideoInfo");
		return string.Empty;
	}
	
	public static void NativeOnPlayingEnd() {
		if (helperClass != null) {
			helperClass.CallStatic("OnPlayingEnd");
		}
	}
	
	public static void NativeOnPlayingBegin(int videouid) {
		if (helperClass != null) {
			helperClass.CallStatic("OnPlayingBegin", videouid);
		}
	}
	
	public static void NativeOnPlayNext(bool user = false) {
		if (helperClass != null) {
			helperClass.CallStatic("OnPlayNext", user);
		}
	}
	
	public static void NativeOnPlayPrev(bool user = false) {
		if (helperClass != null) {
			helperClass.CallStatic("OnPlayPrev", user);
		}
	}

	public static void NativeOnPlayerInit() {
		if (helperClass != null) {
			helperClass.CallStatic("OnPlayerInit");
		}
	}
	
	public static void NativeOnPlayButtonClick() {
		if (helperClass != null) {
			helperClass.CallStatic("OnPlayButtonClick");
		}
	}
	
	public static void NativeOnPauseButtonClick() {
		if (helperClass != null) {
			helperClass.CallStatic("OnPauseButtonClick");			
		}
	}
	
	public static void NativeOnSeekingDrag(float f, float t) {
		if (helperClass != null) {
			helperClass.CallStatic("OnSeekingDrag", f, t);
		}
	}
	
	/// <summary>
	/// Defaults to true without the helper, so Player2DUI still hides its controls after the idle
	/// time.
	/// </summary>
	public static bool NativeCanHide2DUI() {
		if (helperClass != null) {
			return helperClass.CallStatic<bool>("CanHide2DUI");
		}
		return true;
	}
	
	public static void NativeOnVideoProgress(int percent, bool vr) {
		if (helperClass != null) {
			helperClass.CallStatic("OnVideoProgress", percent, vr);
		}
	}
	
	public static bool NativeGetDefaultVRMode() {
		if (helperClass != null) {
			return helperClass.CallStatic<bool>("GetDefaultVRMode");			
		}
		return false;
	}
	
	/// <summary>
	/// The highest and the default resolution both fall back to 1080 without the helper.
	/// </summary>
	public static int NativeGetHighestResolution() {
		if (helperClass != null) {
			return helperClass.CallStatic<int>("GetHighestResolution");			
		}
		return 1080;
	}
	
	public static int NativeGetDefaultResolution() {
		if (helperClass != null) {
			return helperClass.CallStatic<int>("GetDefaultResolution");			
		}
		return 1080;
	}
	
	/// <summary>
	/// Width and height fall back to 0 without the helper. Start passes both values straight to
	/// GvrViewer.SetScreenSize.
	/// </summary>
	public static float NativeGetScreenWidth() {
		if (helperClass != null) {
			return helperClass.CallStatic<float>("GetScreenWidth");			
		}
		return 0;
	}
	
	public static float NativeGetScreenHeight() {
		if (helperClass != null) {
			return helperClass.CallStatic<float>("GetScreenHeight");			
		}
		return 0;
	}

	/// <summary>
	/// Deserializes the native JSON for the next video. An empty reply gives null, and so does any
	/// thrown exception after it is logged, so callers need only a null check.
	/// </summary>
	public VideoInfo GetNextVideo() {
		try {		
			string data = GetNextVideoUrl();

			if (string.IsNullOrEmpty (data))
				return null;

			VideoInfo info = FastJson.Deserialize<VideoInfo> (data);
			
			return info;
			
		}catch(System.Exception e)
		{
			Debug.Log (e.Message);
			Debug.Log (e.StackTrace);
			return null;
		}
	}

	/// <summary>
	/// Same flow as GetNextVideo, but for the previous video.
	/// </summary>
	public VideoInfo GetPrevVideo() {
		try {
			string data = GetPrevVideoUrl ();

			if (string.IsNullOrEmpty (data))
				return null;

			VideoInfo info = FastJson.Deserialize<VideoInfo> (data);
			
			return info;
			
		}catch(System.Exception e)
		{
			Debug.Log (e.Message);
			Debug.Log (e.StackTrace);
			return null;
		}
	}
	
	public void OnPlayerPlayingEnd() {
		NativeOnPlayingEnd();
	}
	
	public void OnPlayerPlayingEnd(VideoInfo currentVideoInfo) {
	}

	/// <summary>
	/// The screen size is sent first. The two coroutines started next run independently of each
	/// other.
	/// </summary>
	void Start () {
		GvrViewer.Instance.SetScreenSize (NativeGetScreenWidth (), NativeGetScreenHeight ());
		StartCoroutine (DoOnPlayerInit());
		StartCoroutine (DoStartDelay());
	}
	
	/// <summary>
	/// Waits for two end-of-frame points, so the native side is told about player init only after
	/// the first two frames have rendered.
	/// </summary>
	IEnumerator DoOnPlayerInit() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		NativeOnPlayerInit();
	}
	
	/// <summary>
	/// Applies the native default view mode before playing. VR wanted but off switches to mode 2,
	/// and VR on but not wanted switches to mode 1. When they already agree, the mode is left
	/// alone. Invalid JSON is logged and playback does not start.
	/// </summary>
	public void PlayVideo(string data) {
		bool vr = NativeGetDefaultVRMode();
		
		if (vr && !GvrViewer.Instance.VRModeEnabled) {
			PlayerUIController.instance.ToggleViewMode(2);
		} else
		if (!vr && GvrViewer.Instance.VRModeEnabled) {
			PlayerUIController.instance.ToggleViewMode(1);
		}
		
		try {
			VideoInfo info = FastJson.Deserialize<VideoInfo> (data);
			PlayerUIController.instance.PlayVideo (info);
			
		}catch(System.Exception e)
		{
			Debug.Log (e.Message);
			Debug.Log (e.StackTrace);
		}
	}
	
	/// <summary>
	/// The strings "0", "1" and "2" select the view mode with the same number. Any other string is
	/// ignored.
	/// </summary>
	public void ToggleVRMode(string param) {
		if (param == "0") {			
			PlayerUIController.instance.ToggleViewMode(0);
		} else if (param == "1") {			
			PlayerUIController.instance.ToggleViewMode(1);
		} else if (param == "2") {			
			PlayerUIController.instance.ToggleViewMode(2);
		}
	}
	
	/// <summary>
	/// Stops playback before the native window is shown.
	/// </summary>
	public void BackToNativeUI() {
		PlayerUIController.instance.StopPlaying ();
		ShowNativeWindow ();
	}

	/// <summary>
	/// After the first frame, and only in VR mode, the main camera stops clearing its buffer before
	/// drawing.
	/// </summary>
	IEnumerator DoStartDelay()
	{
		yield return new WaitForEndOfFrame();
		
		if (GvrViewer.Instance.VRModeEnabled) {
			Camera.main.clearFlags = CameraClearFlags.Nothing;
		}
	}

}

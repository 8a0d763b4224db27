/*
 * VR playback overlay with two fading canvases: a controller canvas (play/pause, seek bar,
 * next/previous) and an action canvas. Update hides the controller after uiIdleTime seconds and
 * shows the action canvas while head pitch is between 15 and 40 degrees. After playback ends, it
 * counts nextVideoTime seconds before asking PlayerUIController to play the next video. The
 * reticle's global gaze events pause or restart these timers. OnUpdate feeds player state into
 * ChangeState, which reconfigures controls only on a state change. Showing or hiding the
 * controller also tweens the video spheres' colour.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerVRUI : PlayerUI {
public float uiIdleTime = 3f;

	/// <summary>
	/// Shared timer in seconds: it measures idle time before hiding the controller during playback,
	/// and the countdown to the next video after END.
	/// </summary>
	private float t;
	/// <summary>
	/// When true, Update advances t toward uiIdleTime and then hides the controller canvas.
	/// </summary>
	private bool trigger = false;
	private Selectable[] childSelectables;

	public CanvasGroup controllerCanvas;
	public CanvasGroup actionCanvas;
	public PlayerViewModeButton buttonViewMode;
	public PlayerPlayPauseButton buttonPlayPause;
	public Button buttonNextVideo;
	public Button buttonPrevVideo;
	private GameObject imageLoading;
	public SeekBarCtrlVR seekBar;

	public Slider nextProgress;
	public float nextVideoTime = 6f;
	public Text currentTitle;
	public Text currentTime;
	public Text durationTime;

	private bool playing;

	/// <summary>
	/// When true after END, Update runs the next-video countdown. Gazing at anything clears it.
	/// </summary>
	private bool hasNext;
	private VideoInfo currentVideoInfo;


	/// <summary>
	/// Radius at which both canvases are placed around the viewer.
	/// </summary>
	private float distance = 250f;

	private GvrHead head;

	/// <summary>
	/// Tracks whether the pitch check has shown the action canvas, so show and hide run only on
	/// transitions.
	/// </summary>
	private bool actionShow;
	/// <summary>
	/// Last state handled by ChangeState. It holds the enum's default value until the first
	/// OnUpdate.
	/// </summary>
	private MediaPlayerCtrl.MEDIAPLAYER_STATE currentState;
	private Vector3 tempVector;

	// Use this for initialization
	void Start () {
		childSelectables = GetComponentsInChildren<Selectable>();

		// Subscribes to the reticle's global gaze events. gazePointer must be a PlayerReticle or
		// the cast throws.
		PlayerReticle playerReticle = (PlayerReticle)GazeInputModule.gazePointer;
		playerReticle.globalOnGazeStart += this.OnGazeStart;
		playerReticle.globalOnGazeExit += this.OnGazeExit;
		playerReticle.globalOnGazeTrigger += this.OnGazeTrigger;

		// Cached here, but ChangeState fetches it again if it is still null.
		imageLoading = HUDCanvas.instance.loadingImage;

		head = Camera.main.GetComponentInParent<GvrHead>();
	}


	private void OnTrigger(){
	}
	private void OnGazeStart(){
		// While the next-video bar is visible, gazing at any object cancels the countdown.
		// Otherwise it stops the idle timer, so the controller stays up while something is looked
		// at.
		if(this.nextProgress.gameObject.activeInHierarchy){
			this.hasNext = false;
		}else{
			this.trigger = false;
			this.t = 0f;
		}
		

	}
	private void OnGazeExit(){

		// Looking away re-arms the countdown when the bar is visible; otherwise it restarts the
		// idle timer from zero.
		if(this.nextProgress.gameObject.activeInHierarchy){
			this.hasNext = true;
		}else{
			this.trigger = true;
			this.t = 0f;
		}
	}
	private void OnGazeTrigger(){
		// A gaze activation stops the idle timer and cancels any pending automatic next video.
		trigger = false;
		this.t = 0f;
		if(this.hasNext){
			this.hasNext = false;
		}
	}


	void OnEnable(){
		
		// Turns both video spheres 180 degrees around Y. The UI then starts with the controller
		// hidden, and next/previous are enabled only if the controller reports such videos.
		Quaternion rotation = Quaternion.identity;
		var rotationEuler = rotation.eulerAngles;
		rotationEuler.y = 180f;
		rotation.eulerAngles = rotationEuler;
		PlayerUIController.instance.leftSphere.transform.localRotation = rotation;
		PlayerUIController.instance.rightSphere.transform.localRotation = rotation;


		this.trigger = false;
		HideControllerUI();
		this.buttonNextVideo.interactable = PlayerUIController.instance.HasNextVideo();
		this.buttonPrevVideo.interactable = PlayerUIController.instance.HasPrevVideo();
	}
	void OnDisable(){
		if(PlayerUIController.instance.leftSphereRenderer != null){
			// Resets the spheres to the same mid-grey that HideControllerUI fades to.
			Color color = new Color(0.5f, 0.5f, 0.5f, 1f);
			PlayerUIController.instance.leftSphereRenderer.material.SetColor("_Color",color);
			PlayerUIController.instance.rightSphereRenderer.material.SetColor("_Color",color);

		}
	}
	// Update is called once per frame
	void Update () {
		if(!gameObject.activeInHierarchy) return;
		if(this.currentState!=MediaPlayerCtrl.MEDIAPLAYER_STATE.END){
			if(this.trigger){
				// Example: with uiIdleTime 3, about three seconds of frames after trigger is set,
				// t exceeds 3 and the controller hides. t is then reset for the next cycle.
				if(this.t>this.uiIdleTime){
					this.t = 0f;
					this.HideControllerUI();
				}else{
					t+=Time.deltaTime;
				}
			}
			// A head pitch between 15 and 40 degrees (tilted down) shows the action canvas.
			// actionShow makes show and hide fire once per crossing of that range.
			if(GvrViewer.Instance.HeadPose.Orientation.eulerAngles.x > 15f && GvrViewer.Instance.HeadPose.Orientation.eulerAngles.x < 40f){
				if(!this.actionShow){
					this.ShowActionUI();
					this.actionShow = true;
				}
			}else{
				if(this.actionShow){
					this.HideActionUI();
					this.actionShow = false;
				}
			}

		}else{//播放完成
			// After END, the countdown runs only while a next video is queued and no gaze has
			// cancelled it.
			if(this.hasNext){
				if(this.t>this.nextVideoTime){
					this.t = 0f;
					this.hasNext = false;
					PlayerUIController.instance.TryPlayNextVideo(false);
				}else{
					// The bar eases with SmoothStep. With nextVideoTime 6 and t 1.5, the ratio
					// 0.25 shows about 0.156; at t 3, the ratio 0.5 shows 0.5.
					this.nextProgress.value = Mathf.SmoothStep(0f, 1f, t / this.nextVideoTime);
					this.t+=Time.deltaTime;
				}
			}
		}

		// A headset trigger press toggles the controller canvas. The press is ignored while the
		// reticle is over an object, and it opens the canvas only when no UI element is selected.
		if(GvrViewer.Instance.Triggered && gameObject.activeInHierarchy){
			if(GazeInputModule.gazePointer != null && ((PlayerReticle)GazeInputModule.gazePointer).GetCurrentGazeObject() != null) return;
			// Any alpha below 1, including mid-fade, counts as hidden, so a press during a
			// fade-out reopens the canvas.
			if(this.controllerCanvas.alpha < 1f){
				if(EventSystem.current.currentSelectedGameObject == null){
					ShowControllerUI();
				}
			}else{
				this.HideControllerUI();
			}
		}

	}

	public override void OnUpdate(float seekBarPos, MediaPlayerCtrl.MEDIAPLAYER_STATE state, bool VRModeEnabled, bool buffering){


		
		// ChangeState runs first so imageLoading is fetched before SetActive is called on it.
		this.ChangeState(state);
		this.imageLoading.SetActive(buffering);


		
		int duration = PlayerUIController.instance.GetCurrentDuration();
		if(duration>0){
			this.durationTime.text = this.MillisecondsToMSString(duration);
		}else{
			this.durationTime.text = "--:--";
		}
		// The current time is the seek slider's fraction times the duration, rounded up. For
		// example, 0.5 of 125000 ms gives 62500 ms, shown as 01:02.
		int currentDuration = Mathf.CeilToInt(this.seekBar.seekBarValue * duration);

		if(duration>0){
			this.currentTime.text = this.MillisecondsToMSString(currentDuration);
		}else{
			this.currentTime.text = "00:00";
		}

	}

	/// <summary>
	/// Formats via a DateTime offset from tick zero, so only minutes and seconds print. For
	/// example, 3725000 ms (1 h 2 m 5 s) prints 02:05 because the hour is dropped.
	/// </summary>
	private string MillisecondsToMSString(int ms){
		System.DateTime dt = new System.DateTime(0);
		dt = dt.AddMilliseconds(ms);
		return dt.ToString("mm:ss");
	}

	public override void OnPlayingBegin(VideoInfo currentVideoInfo){
		this.currentVideoInfo = currentVideoInfo;
		// A null video info hides the playback controls and blanks the title, leaving only the
		// action canvas.
		if(this.currentVideoInfo!=null){
			this.currentTitle.text = this.currentVideoInfo.title;
			this.buttonPlayPause.gameObject.SetActive(true);
			this.seekBar.gameObject.SetActive(true);
			this.buttonNextVideo.gameObject.SetActive(true);
			this.buttonPrevVideo.gameObject.SetActive(true);
			this.HideControllerUI();
			this.HideActionUI();
		}else{
			this.currentTitle.text = string.Empty;
			this.buttonPlayPause.gameObject.SetActive(false);
			this.seekBar.gameObject.SetActive(false);
			this.buttonNextVideo.gameObject.SetActive(false);
			this.buttonPrevVideo.gameObject.SetActive(false);
			ShowActionUI();
		}
		this.nextProgress.gameObject.SetActive(false);
		
	}
	public override void OnPlayingEnd(VideoInfo nextVideoInfo){
		// With a next video, the title announces it, the countdown bar appears and hasNext arms
		// Update's countdown. With none, the controls and bar are hidden and a finished message
		// shows.
		if(nextVideoInfo!=null){
			this.currentTitle.text = "即将播放: " + nextVideoInfo.title;
			this.buttonNextVideo.gameObject.SetActive(false);
			this.buttonPrevVideo.gameObject.SetActive(false);
			this.nextProgress.gameObject.SetActive(true);
			this.hasNext = true;
			this.buttonPlayPause.gameObject.SetActive(true);
			this.buttonPlayPause.SetPlaySprite();
		}else{//全部播放完成
			this.hasNext = false;
			this.nextProgress.gameObject.SetActive(false);
			this.buttonNextVideo.gameObject.SetActive(false);
			this.buttonPrevVideo.gameObject.SetActive(false);
			this.currentTitle.text = "已经都看完啦";
			this.buttonPlayPause.gameObject.SetActive(false);
			ShowActionUI();
		}
	}


	private void ChangeState(MediaPlayerCtrl.MEDIAPLAYER_STATE state){

		// Fetches the loading image again in case OnUpdate arrives before Start has run.
		if(this.imageLoading == null){
			this.imageLoading = HUDCanvas.instance.loadingImage;
		}
		
		// Only a change of state reconfigures the controls, so repeated per-frame calls with the
		// same state do nothing here.
		if(state!=this.currentState){

			if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
				this.buttonPlayPause.gameObject.SetActive(false);
				this.imageLoading.SetActive(false);
				this.seekBar.Disable();
				this.buttonNextVideo.interactable = false;
				this.buttonPrevVideo.interactable = false;
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY) {
				
				this.imageLoading.SetActive(false);
				this.buttonPlayPause.gameObject.SetActive(true);
				this.buttonPlayPause.SetPlaySprite();
				this.buttonNextVideo.gameObject.SetActive(true);
				this.buttonPrevVideo.gameObject.SetActive(true);
				
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED) {
				this.buttonPlayPause.gameObject.SetActive(true);
				this.buttonPlayPause.SetPlaySprite();
				this.imageLoading.SetActive(false);
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {

				this.buttonPlayPause.gameObject.SetActive(true);
				this.buttonPlayPause.SetPauseSprite();
				this.imageLoading.SetActive(false);
				this.seekBar.gameObject.SetActive(true);
				this.seekBar.Enable();
				this.buttonNextVideo.gameObject.SetActive(true);
				this.buttonPrevVideo.gameObject.SetActive(true);
				this.buttonNextVideo.interactable = PlayerUIController.instance.HasNextVideo();
				this.buttonPrevVideo.interactable = PlayerUIController.instance.HasPrevVideo();
				HideControllerUI();
				
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED) {
				this.buttonPlayPause.gameObject.SetActive(true);
				this.buttonPlayPause.SetPlaySprite();
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR) {

				this.seekBar.gameObject.SetActive(false);
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.END) {
				// At END, the controller is forced visible with its idle timer stopped. t is reset
				// so it can serve as the next-video countdown.
				if(this.controllerCanvas.alpha < 1f){
					ShowControllerUI();
					this.trigger = false;
				}
				this.t = 0f;
				this.seekBar.gameObject.SetActive(false);
			}
			Debug.Log(state);
			this.currentState = state;
		}
	}


	public override void OnError(int errorCode){
		
	}
	public override void OnResolutionChanged(int resolution){
		
	}

	void ShowControllerUI(){
		// The canvas is moved only when fully hidden, and then to the head's yaw: x =
		// distance·sin(y) and z = distance·cos(y). For example, yaw 90 gives x 250, z 0.
		// SphereTransform then rescales it onto the sphere and points its forward axis away from
		// the camera.
		if(this.controllerCanvas.alpha == 0f){
			this.tempVector = this.controllerCanvas.transform.position;
			float rotationY = GvrViewer.Instance.HeadPose.Orientation.eulerAngles.y;
			this.tempVector.x = distance * Mathf.Sin((Mathf.PI/180f) * rotationY);
			this.tempVector.z = distance * Mathf.Cos((Mathf.PI/180f) * rotationY);
			this.controllerCanvas.transform.position = this.tempVector;
			
			SphereTransform st = controllerCanvas.GetComponent<SphereTransform>();
			st.distance = distance;
			st.Recalculate();
		}
		
		TweenSphereColor(new Color(0.25f,0.25f,0.25f, 1f), 0.4f);
		
		this.controllerCanvas.gameObject.SetActive(true);
		// Raycast blocking is restored through the tween's callback rather than immediately.
		TweenCGAlpha.Tween(this.controllerCanvas.gameObject, 0.4f, 1f, EnableControlChildren);
		
		// Arms the idle timer, so Update hides the controller again after uiIdleTime.
		this.trigger = true;
		this.seekBar.enabled = true;
	}

	void HideControllerUI(){
		// Raycasts are turned off at once, before the fade starts, so the controls cannot be hit
		// while fading out.
		DisableControlChildren();
		this.seekBar.enabled = false;
		TweenCGAlpha.Tween(this.controllerCanvas.gameObject, 0.4f, 0f, null);
		
		TweenSphereColor(new Color(0.5f,0.5f,0.5f, 1f), 0.4f);
		
		
		this.trigger = false;
	}

	void ShowActionUI(){
		if(this.actionCanvas.alpha == 0f){
			this.tempVector = this.actionCanvas.transform.position;
			float rotationY = GvrViewer.Instance.HeadPose.Orientation.eulerAngles.y;
			// Keeps the canvas's current horizontal radius r but swings it to the head yaw.
			// SphereTransform then rescales it to distance.
			float r = Mathf.Sqrt(this.tempVector.x * this.tempVector.x + this.tempVector.z * this.tempVector.z);
			this.tempVector.x = r * Mathf.Sin((Mathf.PI/180f) * rotationY);
			this.tempVector.z = r * Mathf.Cos((Mathf.PI/180f) * rotationY);
			this.actionCanvas.transform.position = this.tempVector;
			
			SphereTransform st = actionCanvas.GetComponent<SphereTransform>();
			st.distance = distance;
			st.Recalculate();
		}
		
		TweenCGAlpha.Tween(this.actionCanvas.gameObject, 0.4f, 1f, EnableActionChildren);
		
	}
	
	void HideActionUI(){
		// Does nothing while this component is inactive or disabled.
		if(!this.isActiveAndEnabled) return;
		
		DisableActionChildren();
		TweenCGAlpha.Tween(this.actionCanvas.gameObject, 0.4f, 0f, null);
		
		
	}


	void DisableControlChildren(){
		this.controllerCanvas.blocksRaycasts = false;
	}
	void EnableControlChildren(){
		this.controllerCanvas.blocksRaycasts = true;
	}

	void DisableActionChildren(){
		this.actionCanvas.blocksRaycasts = false;
	}
	void EnableActionChildren(){
		this.actionCanvas.blocksRaycasts = true;
		
	}

	public void ShowActionButtonClick(){
		// Opens the controller and restarts its idle countdown from zero.
		this.ShowControllerUI();
		this.t = 0f;
		this.trigger = true;
	}

	public void HomeButtonClick(){
	}

	private void TweenSphereColor(Color to, float time){
		if(this.isActiveAndEnabled){
			// Cancels any colour tween still running so the show and hide fades do not overlap.
			// Note that this stops every coroutine on this component.
			this.StopAllCoroutines();
			this.StartCoroutine(DoTweenSphereColor(to, time));
		}
	}
	
	private IEnumerator DoTweenSphereColor(Color toColor, float time){
		if(PlayerUIController.instance!=null){
			// The start colour is read from the left sphere only, and each step writes the same
			// colour to both spheres.
			Color nowColor = PlayerUIController.instance.leftSphereRenderer.material.GetColor("_Color");
			float t = 0f;
			while(nowColor!= toColor){
				
				// Lerps from the current colour by a growing fraction t/time. Once t reaches time,
				// the fraction clamps to 1 and the colour equals the target, which ends the loop.
				// For example, with time 0.4 the loop finishes by about 0.4 s.
				nowColor = Color.Lerp(nowColor, toColor, t / time);
				t += Time.deltaTime;
				
				PlayerUIController.instance.leftSphereRenderer.material.SetColor("_Color",nowColor);
				PlayerUIController.instance.rightSphereRenderer.material.SetColor("_Color",nowColor);
				yield return new WaitForEndOfFrame();
			}
		}else{
			yield return null;
		}
		
	}

	public void NextButtonClick(){
		PlayerUIController.instance.TryPlayNextVideo(true);
	}
	public void PrevButtonClick(){
		PlayerUIController.instance.TryPlayPrevVideo(true);
	}
}

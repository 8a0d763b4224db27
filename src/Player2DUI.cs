/*
 * Drives the on-screen 2D player controls: buttons, time labels, the loading image and the
 * countdown to the next video. Update fades the controls out after uiIdleTime seconds without
 * touch and back in on touch. After the video ends, Update reuses the same timer t to fill
 * nextProgress and starts the next video when nextVideoTime is reached. The overrides OnUpdate,
 * OnPlayingBegin, OnPlayingEnd and OnResolutionChanged receive the player state, and ChangeState
 * rewires widgets only when that state changes. Mouse drags build a rotation offset that is added
 * to the GvrHead rotation on each head update. OnDisable removes that offset, and OnPlayingBegin
 * zeroes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Player2DUI : PlayerUI
{
	public float uiIdleTime = 3f;
	public float nextVideoTime = 6f;
	
	/// <summary>
	/// Shared timer. It counts idle seconds while the video runs and countdown seconds after it
	/// ends. Both branches reset it to 0 when they fire.
	/// </summary>
	private float				t;
	private bool				playing;
	/// <summary>
	/// Set when OnPlayingEnd receives a next video. Cleared when the countdown fires or a new video
	/// begins.
	/// </summary>
	private bool				hasNext;
	private VideoInfo			currentVideoInfo;
	
	/// <summary>
	/// True while HideUI has hidden the controls. It keeps the idle branch from hiding them again.
	/// </summary>
	private bool				trigger;
	/// <summary>
	/// Collected once in Start. DisableChildren and EnableChildren walk this array to toggle
	/// raycasts.
	/// </summary>
	private Selectable[]		childSelectables;
	
	public CanvasGroup 			mainCanvas;
	public PlayerViewModeButton	buttonViewMode;
	public PlayerPlayPauseButton buttonPlayPause;
	public Button 				buttonNextVideo;
	public Button 				buttonPrevVideo;
	public GameObject 			imageLoading;
	public SeekBarCtrl			seekBar;
	public Slider				nextProgress;
	public Text					nextTitle;
	public Text 				currentTitle;
	public Text					currentTime;
	public Text					durationTime;
	
	public PlayerResolutionSelection2D	resolutionSelectPanel;
	public Button				resolutionSelectButton;

	/// <summary>
	/// Set only by a press that starts with no UI object selected, so pressing a button does not
	/// turn the view.
	/// </summary>
	private bool				pressing;
	/// <summary>
	/// Zero means there is no previous sample, so the first frame of a drag only records the
	/// position.
	/// </summary>
	private Vector3				lastPressPos = Vector3.zero;
	
	private GvrHead				head;
	/// <summary>
	/// Drag offset in degrees. OnHeadUpdate adds it to the head rotation on each update.
	/// </summary>
	private Vector3				tempEulerAngle;
	private Quaternion			tempRotation;
	
	void Start() {
		childSelectables = GetComponentsInChildren<Selectable>();	
		head = Camera.main.GetComponentInParent<GvrHead>();

	}

	/// <summary>
	/// The head is looked up again here because OnEnable can run before Start. The handler added
	/// here is removed in OnDisable, so each enable and disable pair keeps a single subscription.
	/// </summary>
	void OnEnable() {

		pressing = false;

		buttonNextVideo.interactable = PlayerUIController.instance.HasNextVideo();
		buttonPrevVideo.interactable = PlayerUIController.instance.HasPrevVideo();

		if (head == null) {
			head = Camera.main.GetComponentInParent<GvrHead>();
		}
		head.OnHeadUpdated += new GvrHead.HeadUpdatedDelegate(OnHeadUpdate);
	}
	
	/// <summary>
	/// Takes the drag offset back out of the head rotation, then unsubscribes.
	/// </summary>
	void OnDisable() {
		if (head != null) {
			Quaternion rot = head.transform.localRotation;
			Vector3 euler = rot.eulerAngles;
			euler -= tempEulerAngle;
			rot.eulerAngles = euler;
			head.transform.localRotation = rot;
			head.OnHeadUpdated -= OnHeadUpdate;
		}
	}

	/// <summary>
	/// Last state handled by ChangeState. It starts at the enum's default value.
	/// </summary>
	private MediaPlayerCtrl.MEDIAPLAYER_STATE currentState;

	void Update() {

		// The idle-hide logic runs only while the video has not ended and the resolution panel is
		// closed.
		if (currentState != MediaPlayerCtrl.MEDIAPLAYER_STATE.END && !resolutionSelectPanel.opened) { 
			// triggered when no input for idleTime
			if (Input.touchCount > 0 || Input.GetMouseButton(0)) {
				// reset timer when touched / clicked
				t = 0;
				if (mainCanvas.alpha < 1f) {
					ShowUI();
				}
			}
			else {				
				// Hides the controls at most once per idle period. t resets even when the native
				// side refuses, so the next check comes a full uiIdleTime later; at 90 fps and 3
				// seconds that is about 270 frames.
				if(t >= uiIdleTime && !trigger) {					
					// call native to hide UI
					if (Manager.NativeCanHide2DUI()) {
						HideUI();
					}

					t = 0;
					// Returning here also skips the press and drag handling for this frame.
					return;
				}
				
				t += Time.deltaTime;
			}
		}
		else 
		if (hasNext) {
			if (t > nextVideoTime) {
				t = 0;
				hasNext = false;
				PlayerUIController.instance.TryPlayNextVideo(false);
			}
			else {
				// Eases the bar from 0 to 1. With nextVideoTime 6 and t 3, the ratio is 0.5, and
				// SmoothStep returns 0.5.
				nextProgress.value = Mathf.SmoothStep(0, 1f, t / nextVideoTime);
				t += Time.deltaTime;
			}
		}

		if (Input.GetMouseButtonDown(0)) {
			// Only a press with no UI object selected starts a view drag. Any press also closes an
			// open resolution panel.
			if (EventSystem.current.currentSelectedGameObject == null) {
				pressing = true;
			}

			if (resolutionSelectPanel.opened) {
				resolutionSelectPanel.Close ();
			}
		}
		
		if (Input.GetMouseButtonUp(0)) {
			pressing = false;
			lastPressPos = Vector3.zero;
		}
		
		if (pressing) {	
			if (lastPressPos != Vector3.zero) {
				// Each pixel of drag turns the view by 0.1 degree. Horizontal motion goes to yaw
				// (50 pixels right adds 5 degrees), vertical motion goes to pitch, and roll stays
				// 0.
				tempEulerAngle.y += (Input.mousePosition.x - lastPressPos.x) / 10;
				tempEulerAngle.x += (Input.mousePosition.y - lastPressPos.y) / 10;
				tempEulerAngle.z = 0;		
			}
			lastPressPos = Input.mousePosition;
		}
	}
	
	/// <summary>
	/// Adds the drag offset on top of the rotation that GvrHead has just set.
	/// </summary>
	void OnHeadUpdate(GameObject gameObject) {
		Quaternion rot = head.transform.localRotation;
		Vector3 euler = rot.eulerAngles;
		euler += tempEulerAngle;
		rot.eulerAngles = euler;
		head.transform.localRotation = rot;
	}
	
	public override void OnUpdate(float seekBarPos, MediaPlayerCtrl.MEDIAPLAYER_STATE state, bool VRModeEnabled, bool buffering) {		
		ChangeState(state);

		if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING || state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED)
			imageLoading.SetActive(buffering);

		// update durationTime

		int duration = PlayerUIController.instance.GetCurrentDuration();
		
		// The duration is in milliseconds. A duration of zero or less shows placeholder text.
		if(duration > 0) {
			durationTime.text = MillisecondsToMSString(duration);
		}
		else {
			durationTime.text = "--:--";
		}
		
		// The current time is the slider fraction times the duration, rounded up. A fraction of
		// 0.5 of 125000 ms gives 62500 ms, shown as 01:02.
		int cur = Mathf.CeilToInt(seekBar.m_srcSlider.value * duration);
		if (duration > 0) {
			currentTime.text = MillisecondsToMSString(cur);
		}
		else {
			currentTime.text = "00:00";
		}
		
	}
	
	/// <summary>
	/// Formats through a DateTime that starts at tick 0, so only minutes and seconds are shown:
	/// 90000 ms prints 01:30, and hours are dropped.
	/// </summary>
	private string MillisecondsToMSString(int ms) {

		System.DateTime date = new System.DateTime(0);
		
		date = date.AddMilliseconds(ms);

		return date.ToString("mm:ss");
	}
	
	/// <summary>
	/// Sets the left sphere to 180 degrees of yaw and zeroes the drag offset. With a video, the
	/// seek bar and skip buttons are shown, and the loading image stays on until a state change
	/// clears it. A resolution index of -2 hides the resolution button. A null video hides all of
	/// these controls. The next-video title and countdown are hidden in both cases.
	/// </summary>
	public override void OnPlayingBegin(VideoInfo currentVideoInfo) {

		this.currentVideoInfo = currentVideoInfo;

		Quaternion q;
		q = new Quaternion();
		q.eulerAngles = new Vector3(0, 180, 0);
		PlayerUIController.instance.leftSphere.transform.rotation = q;
		tempEulerAngle = Vector3.zero;

		if (this.currentVideoInfo != null) {
			currentTitle.text = this.currentVideoInfo.title;
			
			buttonPlayPause.gameObject.SetActive(false);
			seekBar.gameObject.SetActive(true);
			buttonNextVideo.gameObject.SetActive(true);
			buttonPrevVideo.gameObject.SetActive(true);

			int resIndex = PlayerUIController.instance.GetCurrentResolutionIndex();
			imageLoading.gameObject.SetActive(true);

			resolutionSelectPanel.Init(currentVideoInfo.media, PlayerUIController.instance.GetHighestResolutioin());

			if (resIndex != -2) {			
				resolutionSelectButton.gameObject.SetActive(true);
			} else {
				resolutionSelectButton.gameObject.SetActive(false);
			}

		} else {
			currentTitle.text = string.Empty;

			buttonPlayPause.gameObject.SetActive(false);
			seekBar.gameObject.SetActive(false);
			buttonNextVideo.gameObject.SetActive(false);
			buttonPrevVideo.gameObject.SetActive(false);
			resolutionSelectPanel.gameObject.SetActive(false);
			resolutionSelectButton.gameObject.SetActive(false);
		}

		nextTitle.gameObject.SetActive(false);
		nextProgress.gameObject.SetActive(false);
		hasNext = false;
	}
	
	/// <summary>
	/// With a next video, shows its title and progress bar and arms the countdown in Update. With
	/// null, it shows fixed end text and hides the play and skip buttons.
	/// </summary>
	public override void OnPlayingEnd(VideoInfo nextVideoInfo) {

		if (nextVideoInfo != null) {
			nextTitle.text = nextVideoInfo.title;
			nextTitle.gameObject.SetActive(true);
			nextProgress.gameObject.SetActive(true);
		
			buttonNextVideo.gameObject.SetActive(true);
			buttonPrevVideo.gameObject.SetActive(true);
			
			hasNext = true;
			
			// enable play button
			buttonPlayPause.gameObject.SetActive(true);		
			buttonPlayPause.SetPlaySprite();
		} else {
			nextTitle.gameObject.SetActive(true);
			hasNext = false;
			nextProgress.gameObject.SetActive(false);
			nextTitle.text = "已经都看完啦";

			buttonPlayPause.gameObject.SetActive(false);
			buttonNextVideo.gameObject.SetActive(false);
			buttonPrevVideo.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Acts only when the state changes, so widgets are toggled once per transition rather than
	/// every frame.
	/// </summary>
	private void ChangeState(MediaPlayerCtrl.MEDIAPLAYER_STATE state) {
		if (state != currentState) {
			if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
				buttonPlayPause.gameObject.SetActive(false);		
				imageLoading.SetActive(true);
				seekBar.gameObject.SetActive(false);
				buttonNextVideo.interactable = PlayerUIController.instance.HasNextVideo();
				buttonPrevVideo.interactable = PlayerUIController.instance.HasPrevVideo();
				resolutionSelectButton.gameObject.SetActive(false);
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY) {
				buttonPlayPause.gameObject.SetActive(true);		
				buttonPlayPause.SetPlaySprite();
				buttonNextVideo.gameObject.SetActive(true);
				buttonPrevVideo.gameObject.SetActive(true);
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED) {
				buttonPlayPause.gameObject.SetActive(true);		
				buttonPlayPause.SetPlaySprite();
				imageLoading.SetActive(false);
				resolutionSelectButton.gameObject.SetActive(false);
			} else if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
				buttonPlayPause.gameObject.SetActive(true);		
				buttonPlayPause.SetPauseSprite();
				imageLoading.SetActive(false);
				seekBar.gameObject.SetActive(true);
				buttonNextVideo.gameObject.SetActive(true);
				buttonPrevVideo.gameObject.SetActive(true);
				
				buttonNextVideo.interactable = PlayerUIController.instance.HasNextVideo();
				buttonPrevVideo.interactable = PlayerUIController.instance.HasPrevVideo();

				if (PlayerUIController.instance.GetCurrentResolutionIndex() != -2) {
					resolutionSelectButton.gameObject.SetActive(true);
				} else {
					resolutionSelectButton.gameObject.SetActive(false);
				}

			} else if(state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED) {
				buttonPlayPause.gameObject.SetActive(true);		
				buttonPlayPause.SetPlaySprite();
			} else if(state == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR) {
				seekBar.gameObject.SetActive(false);
				resolutionSelectButton.gameObject.SetActive(false);
			} else if(state == MediaPlayerCtrl.MEDIAPLAYER_STATE.END) {
				if (mainCanvas.alpha < 1f) {
					ShowUI();
					trigger = false;
				}
				// Resetting t here starts the next-video countdown from zero.
				t = 0;
				
				seekBar.gameObject.SetActive(false);

				resolutionSelectPanel.Close();
				resolutionSelectButton.gameObject.SetActive(false);
			}
			
			Debug.Log (state);
			currentState = state;
		}
	}

	public override void OnError(int errorCode) {
	}
	
	/// <summary>
	/// An index of -2 hides the resolution button. Any index of 0 or more selects that item and
	/// shows the loading image. Other negative values change nothing.
	/// </summary>
	public override void OnResolutionChanged(int resolution) {
		if (resolution == -2) {
			resolutionSelectButton.gameObject.SetActive(false);
		} else 
		if (resolution >= 0) {
			resolutionSelectButton.gameObject.SetActive(true);
			resolutionSelectPanel.OnResolutionSelected(resolution);
			imageLoading.SetActive(true);
			
		}
	}
	
	/// <summary>
	/// A fade-in is not started while a TweenCGAlpha on the canvas is active. EnableChildren is
	/// passed as the tween's callback to turn raycasts back on.
	/// </summary>
	void ShowUI() {
		TweenCGAlpha tween = mainCanvas.GetComponent<TweenCGAlpha>();
		if (tween != null) {
			if (!tween.isActiveAndEnabled) {
				TweenCGAlpha.Tween(mainCanvas.gameObject, 0.4f, 1f, EnableChildren);
			}
		}
		else {
			TweenCGAlpha.Tween(mainCanvas.gameObject, 0.4f, 1f, EnableChildren);
		}
		trigger = false;
	}
	
	void HideUI() {
		// Raycasts are turned off before the fade-out starts, so the fading controls stop taking
		// taps at once.
		DisableChildren();
		TweenCGAlpha.Tween(mainCanvas.gameObject, 0.4f, 0f, null);
		trigger = true;
	}
	
	void DisableChildren() {
		for (int i=0; i<childSelectables.Length; i++) {
			// The object named TouchBG keeps its raycast target, so it still catches touches while
			// the rest of the UI is hidden.
			if (childSelectables[i].gameObject.name != "TouchBG") {
				Graphic g = childSelectables[i].GetComponent<Graphic>();
				if (g != null) g.raycastTarget = false;
			}			
		}
	}
	
	void EnableChildren() {
		for (int i=0; i<childSelectables.Length; i++) {
			if (childSelectables[i].gameObject.name != "TouchBG") {
				Graphic g = childSelectables[i].GetComponent<Graphic>();
				if (g != null) g.raycastTarget = true;
			}
		}
	}
	
	public void NextButtonClick() {		
		PlayerUIController.instance.TryPlayNextVideo(true);
	}
	
	public void PrevButtonClick() {
		PlayerUIController.instance.TryPlayPrevVideo(true);
	}
	
}

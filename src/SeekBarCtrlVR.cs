/*
 * Gaze-operated video seek bar built on GazeActionUI. Each frame, the seek slider mirrors the
 * player's position. While the gaze stays on the bar, a preview slider and time label follow the
 * gaze point. Holding nearly still for over two seconds makes the preview handle raycastable.
 * Clicking then copies the preview value into the seek slider, seeks the player through OnEndDrag
 * and reports the jump from the value captured on pointer enter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// Seek bar ctrl.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class SeekBarCtrlVR : GazeActionUI, IPointerClickHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler {
	
	public MediaPlayerCtrl m_srcVideo;
	
	public float m_fDragTime = 0.2f;
	
	private bool m_bActiveDrag = true;
	private float m_fDeltaTime;
	private float m_fLastValue;
	private float m_fLastSetValue;
	private RectTransform rect;
	
	private bool m_bUpdate = true;

	public Slider seekSlider;

	public Slider previewSlider;
	public Text previewTime;
	private Image previewSliderHandle;
	private Image image;
	private float t;
	private float seekfrom;

	/// <summary>
	/// Seconds the gaze must stay within 0.02 of the preview value before the handle accepts
	/// clicks.
	/// </summary>
	private float gazeConfirmDelay = 2f;

	public float seekBarValue{
		get{
			return this.seekSlider.value;
		}
	}
	
	void Awake(){

		this.image = GetComponent<Image>();
		rect = GetComponent<RectTransform>();
		this.previewSliderHandle = this.previewSlider.handleRect.GetComponent<Image>();
	}
	
	// Use this for initialization
	void Start () {
		this.previewSlider.value = 0f;
		this.triggerTime = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(m_bUpdate == false)
			return;
		
		
		
		if(this.m_srcVideo != null  && this.seekSlider != null)
		{
			this.seekSlider.value = this.m_srcVideo.GetSeekBarValue();
		}
		
		
	}
	
	/// <summary>
	/// Disable this instance.
	/// </summary>
	public void Disable(){
		this.image.raycastTarget = false;
	}
	
	public void Enable(){
		this.image.raycastTarget = true;
	}

	/// <summary>
	/// The base class's gaze hooks fire only while the seek slider is interactable.
	/// </summary>
	public override bool isEnabled(){
		return this.seekSlider.interactable;
	}
	private string MillisecondsToMSString(int ms){
		System.DateTime dt = new System.DateTime(0);
		dt = dt.AddMilliseconds(ms);
		return dt.ToString("mm:ss");
	}

	public override void OnGazeStay(Vector3 intersectionPos){
		base.OnGazeStay(intersectionPos);

			var rectPos =this.transform.InverseTransformPoint(intersectionPos);
			// Converts the hit point to local space and normalises x across the rect. For example,
			// with rect x −100 and width 200, a local x of 50 gives (50+100)/200 = 0.75.
			float pos = (rectPos.x - this.rect.rect.x) / this.rect.rect.width;


			// Movement under 0.02 of the bar's width counts as still and adds to the dwell timer.
			// Larger movement restarts the timer and locks the handle.
			if(Mathf.Abs(this.previewSlider.value - pos) < 0.02f){
				t+=Time.deltaTime;
			}else{
				this.t = 0f;
				this.previewSliderHandle.raycastTarget = false;
			}

			this.previewSlider.value = pos;

			// For example, pos 0.75 with a 120000 ms duration shows 01:30.
			this.previewTime.text = MillisecondsToMSString(Mathf.RoundToInt(pos * PlayerUIController.instance.GetCurrentDuration()));

			if(this.t > this.gazeConfirmDelay){//2s
				this.previewSliderHandle.raycastTarget = true;
			}else{
				this.previewSliderHandle.raycastTarget = false;
			}
	}

	/// <summary>
	/// Because the class redeclares the pointer interfaces, these public methods replace
	/// GazeActionUI's explicit handlers. As a result, the base's triggering flag and
	/// OnGazeStart/OnGazeExit are not run for this component.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData){
		TweenAlpha.Tween(this.previewSlider.handleRect.gameObject, 0.4f, 1f, null);
		TweenAlpha.Tween(this.previewTime.gameObject, 0.4f, 1f, null);
		this.m_bActiveDrag = true;
		// Remembers where playback was when the gaze arrived; PreviewSliderHandleAction reports it
		// as the from-value.
		this.seekfrom = this.seekSlider.value;
		this.t = 0f;
	}
	public void OnPointerExit(PointerEventData eventData){
		this.m_bActiveDrag = false;
		this.t = 0f;
		TweenAlpha.Tween(this.previewSlider.handleRect.gameObject, 0.4f, 0f, null);
		// The time label is hidden instantly through its colour while the handle fades, and the
		// preview snaps back to the current position.
		this.previewTime.color = new Color(1f,1f,1f,0f);
		this.previewSlider.value = this.seekSlider.value;
		this.previewSliderHandle.raycastTarget = false;
	}
	public void OnPointerClick(PointerEventData eventData){
		PreviewSliderHandleAction();

	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		// Seeks only while m_bActiveDrag is set; otherwise it just records the slider value.
		if(m_bActiveDrag == false)
		{
			m_fLastValue = this.seekSlider.value;
			return;
		}

		m_srcVideo.SetSeekBarValue(this.seekSlider.value);
		m_fLastSetValue = this.seekSlider.value;
		m_bActiveDrag = false;
	}
	

	
	void OnDisable(){
		this.previewSlider.value = 0f;
	}

	//after gazing on it for some time then it should be pressed to work
	public void PreviewSliderHandleAction(){
		
		this.previewSliderHandle.raycastTarget = false;
		// Seeks only when the preview differs from the current value. It sets the drag flag so
		// OnEndDrag (passed null, which it never reads) pushes the value to the player, then
		// notifies Manager with the from and to values.
		if(this.previewSlider.value != this.seekSlider.value){
			this.m_bActiveDrag = true;
			this.seekSlider.value = this.previewSlider.value;
			this.OnEndDrag(null);

			Manager.NativeOnSeekingDrag(seekfrom,this.seekSlider.value);
		}
		this.t = 0f;
	}

}

// Stand-in for the VR SDK: the viewer with its VR mode, head pose and trigger, the head that follows
// the pose, and the gaze input module that passes what the gaze is on to the gaze pointer. The
// host's part sets the pose, pulls the trigger and says what the gaze is on; there is no headset.
using UnityEngine;
using UnityEngine.EventSystems;

public class GvrViewer : MonoBehaviour
{
	public class Pose
	{
		public Quaternion Orientation = Quaternion.identity;
	}

	static GvrViewer instance;
	int triggerFrame = -1;

	public bool VRModeEnabled = true;
	public Pose HeadPose = new Pose();
	public float screenWidth, screenHeight;

	public static GvrViewer Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("GvrViewer").AddComponent<GvrViewer>();
			return instance;
		}
	}

	/// <summary>True for the one frame after the trigger is pulled.</summary>
	public bool Triggered => Engine.frame == triggerFrame;

	public void PullTrigger() => triggerFrame = Engine.frame + 1;

	public void SetScreenSize(float width, float height)
	{
		screenWidth = width;
		screenHeight = height;
	}
}

public class GvrHead : MonoBehaviour
{
	public delegate void HeadUpdatedDelegate(GameObject head);
	public event HeadUpdatedDelegate OnHeadUpdated;

	void Update()
	{
		transform.localRotation = GvrViewer.Instance.HeadPose.Orientation;
		OnHeadUpdated?.Invoke(gameObject);
	}
}

/// <summary>What the gaze input module tells the gaze pointer.</summary>
public interface IGvrGazePointer
{
	void OnGazeStart(GameObject target, Vector3 intersectionPosition);
	void OnGazeStay(GameObject target, Vector3 intersectionPosition);
	void OnGazeExit(GameObject target);
	void OnGazeTrigger(GameObject target);
}

public class GazeInputModule : MonoBehaviour
{
	public static IGvrGazePointer gazePointer;

	/// <summary>The object and world point the gaze is on, as the host's part says.</summary>
	public GameObject gazeTarget;
	public Vector3 gazePoint;
	GameObject current;

	void Update()
	{
		if (gazePointer == null) return;
		var hit = EventSystem.Hits(gazeTarget) ? gazeTarget : null;
		var data = new PointerEventData();
		if (hit != current)
		{
			if (current != null)
			{
				EventSystem.Send<IPointerExitHandler>(current, h => h.OnPointerExit(data));
				gazePointer.OnGazeExit(current);
			}
			current = hit;
			if (current != null)
			{
				EventSystem.Send<IPointerEnterHandler>(current, h => h.OnPointerEnter(data));
				gazePointer.OnGazeStart(current, gazePoint);
			}
		}
		else if (current != null)
		{
			gazePointer.OnGazeStay(current, gazePoint);
		}
		if (current != null && GvrViewer.Instance.Triggered)
		{
			EventSystem.Send<IPointerClickHandler>(current, h => h.OnPointerClick(data));
			gazePointer.OnGazeTrigger(current);
		}
	}
}

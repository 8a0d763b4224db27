using UnityEngine;

public delegate void GazeActionDelegate();

/// <summary>
/// The VR gaze pointer; while enabled it is the gaze input module's pointer. Entering an enabled
/// GazeActionUI starts the gaze fill for its action, and the gaze point is handed on while the gaze
/// stays. The global events tell the overlays when the gaze starts, leaves and triggers.
/// </summary>
public class PlayerReticle : MonoBehaviour, IGvrGazePointer {

	public PlayerReticleGaze gaze;

	public event GazeActionDelegate globalOnGazeStart;
	public event GazeActionDelegate globalOnGazeExit;
	public event GazeActionDelegate globalOnGazeTrigger;

	private GameObject currentGazeObject;

	void OnEnable() {
		GazeInputModule.gazePointer = this;
	}

	void OnDisable() {
		GazeInputModule.gazePointer = null;
	}

	public GameObject GetCurrentGazeObject() {
		return currentGazeObject;
	}

	public void OnGazeStart(GameObject target, Vector3 intersectionPosition) {
		currentGazeObject = target;
		GazeActionUI ui = target.GetComponent<GazeActionUI>();
		if (ui != null && ui.isEnabled()) {
			gaze.OnGazeEnter(ui.triggerTime, ui.Action, ui.continuousGaze);
		}
		if (globalOnGazeStart != null) globalOnGazeStart();
	}

	public void OnGazeStay(GameObject target, Vector3 intersectionPosition) {
		GazeActionUI ui = target.GetComponent<GazeActionUI>();
		if (ui != null && ui.isEnabled()) {
			ui.OnGazeStay(intersectionPosition);
		}
	}

	public void OnGazeExit(GameObject target) {
		currentGazeObject = null;
		gaze.OnGazeLeave();
		if (globalOnGazeExit != null) globalOnGazeExit();
	}

	public void OnGazeTrigger(GameObject target) {
		if (globalOnGazeTrigger != null) globalOnGazeTrigger();
	}
}

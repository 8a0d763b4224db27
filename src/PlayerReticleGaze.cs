/*
 * Fills a reticle Image over a gaze dwell time, then runs an action. OnGazeEnter arms it, Update
 * eases fillAmount from 0 to 1 with SmoothStep and invokes the action once t reaches the time, and
 * OnGazeLeave cancels and clears it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PlayerReticleGaze : MonoBehaviour {

	Image image;

	bool triggering;
	float t;
	float at;
	GazeActionDelegate currentAction;
	bool cont;

	void Awake() {
		image = GetComponent<Image>();
		image.fillAmount = 0.0f;
	}

	void Update() {

		if (triggering) {
			if (t < at) {
				image.fillAmount = Mathf.SmoothStep(0.0f, 1.0f, t / at);
				t += Time.deltaTime;
			} else {
				if (currentAction != null) {
					currentAction();

					// In continuous mode triggering stays on, so the action repeats every
					// actionTime seconds while gazed at.
					if (!cont) {
						triggering = false;
					}

					t = 0.0f;
					image.fillAmount = 0.0f;
				}
			}
		}
	}

	public void OnGazeEnter(float actionTime, GazeActionDelegate action, bool continuous = false) {

		if (action != null && actionTime > 0) {
			currentAction = action;
			at = actionTime;
			triggering = true;
			cont = continuous;
		}
	}

	public void OnGazeLeave() {
		triggering = false;
		currentAction = null;
		t = 0.0f;
		image.fillAmount = 0.0f;
	}
}

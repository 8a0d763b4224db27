/*
 * Adapts a Unity Button to gaze input: Action fires its onClick listeners, and isEnabled mirrors
 * its interactable flag.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Button))]
public class GazeActionUIButton : GazeActionUI {

	private Button button;

	private void Awake()
	{
		// RequireComponent guarantees that this Button exists.
		this.button = this.GetComponent<Button >();
	}

	public override void Action()
	{
		this.button.onClick.Invoke();
	}

	public override void OnGazeStart()
	{
	}

	public override void OnGazeExit()
	{
	}
	
	public override bool isEnabled()
	{
		return this.button.interactable;
	}
}

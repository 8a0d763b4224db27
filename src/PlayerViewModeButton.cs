/*
 * Button handler that asks PlayerUIController to toggle the view mode, passing MONOSCOPIC.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class PlayerViewModeButton : MonoBehaviour {
	public void OnClick(){
		PlayerUIController.instance.ToggleViewMode(PlayerUIController.VIEW_MODE.MONOSCOPIC);
	}

}

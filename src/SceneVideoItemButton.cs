/*
 * Component holding a url string, with an OnClick handler that does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneVideoItemButton : MonoBehaviour {
	public string url;
	public void OnClick(){
	}

}

/*
 * Holds the HUD reticle and loading-image references, reachable through a static instance that
 * each Awake overwrites.
 */
using UnityEngine;

public class HUDCanvas : MonoBehaviour
{
	public static HUDCanvas instance = null;
	
	public PlayerReticle reticle = null;
	public PlayerReticleGaze reticleGaze = null;
	public GameObject loadingImage = null;
	
	private void Awake()
	{
		instance = this;
	}

	public void ShowHUDInfo(string text)
	{
	}
}

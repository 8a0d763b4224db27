/*
 * Manages a panel of resolution choices for the current video that slides open and closed. Init
 * maps the video's URL list onto the fixed allItems slots, and each slot stores the list index it
 * stands for. Selection later matches items by that stored index. Open and Close tween the panel
 * between anchored y 0 and one panel-height above it. OnEnable and OnDisable instead snap it to
 * the hidden position. When the controller's current index is -2, enabling the panel deactivates
 * it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerResolutionSelection2D : MonoBehaviour
{
	private string[] resNames = new string[] {"省流", "标清", "高清", "超清"};

	public PlayerResolutionSelectItem[] allItems;
	public Text currentRes;
	public Image selectButton;
	public RectTransform panel;

	public Color selectionTextColor;

	public bool opened;

	private Vector2 tempVector;

	void Start() { }

	void Update() { }

	private List<VideoUrl> resList;

	/// <summary>
	/// Slots fill in list order and skip entries named local. An entry above highestResolution
	/// still uses up a slot but stays hidden. For example, the list [local, 480, 720, 1080] with
	/// highest 720 fills slot 0 with index 1 and slot 1 with index 2, and leaves slot 2 hidden.
	/// Entries left over once the slots run out are ignored.
	/// </summary>
	public void Init(List<VideoUrl> resolutionList, int highestResolution) {

		int j = 0;
		for (int i = 0; i < allItems.Length; i++) {
			allItems[i].gameObject.SetActive (false);
		}

		for (int i = 0; i < resolutionList.Count; i++) {
			if (j >= allItems.Length)
				continue;
			if(resolutionList[i].name == "local")
				continue;
			if (resolutionList [i].resolution > highestResolution)
				allItems [j].gameObject.SetActive (false);
			else {
				allItems [j].gameObject.SetActive (true);
				string resname = resolutionList [i].name;
				// A blank name falls back to the height, so 720 becomes 720p.
				if (string.IsNullOrEmpty (resname))
					resname = resolutionList [i].resolution.ToString () + "p";
				allItems [j].Init (resname, i);
			}
			j++;
		}
	}

	void OnEnable() {
		int res = PlayerUIController.instance.GetCurrentResolutionIndex();

		if (res == -2) {
			gameObject.SetActive(false);
			return;
		}

		ChangeResolutionSelect (res);
		opened = false;
		
		// y 0 is the shown position and the panel's own height the hidden one. A panel below the
		// hidden position is shifted up by that height, so the panel always starts closed.
		tempVector = panel.anchoredPosition;
		if (tempVector.y < panel.rect.size.y) {
			tempVector.y += panel.rect.size.y;
			panel.anchoredPosition = tempVector;
		}
	}
	
	void OnDisable() {
		tempVector = panel.anchoredPosition;
		if (tempVector.y < panel.rect.size.y) {
			tempVector.y += panel.rect.size.y;
			panel.anchoredPosition = tempVector;
		}
	}

	public void OnResolutionSelected(int res) {
		ChangeResolutionSelect (res);
	}
	
	/// <summary>
	/// Deselects every item, then selects the ones whose stored index matches. The label comes from
	/// that list entry's name_short, so res must be a valid index into the controller's list.
	/// </summary>
	private void ChangeResolutionSelect(int res) {
		for (int i = 0; i < allItems.Length; i++) {
			allItems[i].Deselect();
			if (allItems[i].resIndex == res) {
				allItems[i].Select();
			}
		}

		string resname = PlayerUIController.instance.GetResolutionList () [res].name_short;
		if (string.IsNullOrEmpty (resname))
			resname = PlayerUIController.instance.GetResolutionList () [res].resolution.ToString () + "p";
		
		currentRes.text = resname;
	}
	
	/// <summary>
	/// Returns the item's slot position, or -1 when the item is not in allItems.
	/// </summary>
	public int GetItemIndex(PlayerResolutionSelectItem item) {
		for (int i = 0; i < allItems.Length; i++) {
			if (allItems[i] == item) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Acts as a toggle. An active, opened panel closes; otherwise the panel is activated and
	/// opened.
	/// </summary>
	public void Open() {
		if (gameObject.activeInHierarchy && opened) {
			Close ();
		}
		else {
			gameObject.SetActive(true);
			StartCoroutine(DoOpen());
		}
	}
	
	/// <summary>
	/// Waits until the end of the frame, so the hidden position set in OnEnable is in place before
	/// the tween reads it.
	/// </summary>
	private IEnumerator DoOpen() {
		yield return new WaitForEndOfFrame();
		tempVector = panel.anchoredPosition;
		tempVector.y = 0;
		TweenPos.Tween(panel.gameObject, 0.3f, panel.anchoredPosition, tempVector, TweenMain.Style.Once, TweenMain.Method.EaseInOut, null, CSpace.Anchored);
		opened = true;
	}
	
	/// <summary>
	/// Does nothing unless the panel is open. The panel is deactivated only when the tween calls
	/// OnPanelClosed.
	/// </summary>
	public void Close() { 
		if (opened) {
			tempVector = panel.anchoredPosition;
			tempVector.y += panel.rect.size.y;
			TweenPos.Tween(panel.gameObject, 0.3f, panel.anchoredPosition, tempVector, TweenMain.Style.Once, TweenMain.Method.EaseInOut, OnPanelClosed, CSpace.Anchored);	
		}
	}
	
	void OnPanelClosed() {
		opened = false;		
		gameObject.SetActive(false);
	}
}

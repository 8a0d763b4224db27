/*
 * Every frame, including in the editor, copies the source rect's height and/or width plus an
 * offset into the sibling LayoutElement's preferred and minimum sizes. Nothing changes while
 * source is null.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
[RequireComponent(typeof(LayoutElement))]
public class LayoutElementTools : MonoBehaviour {
	public RectTransform source;

	public bool controlHeight;
	public float heightOffset;
	

	public bool controlWidth;
	public float widthOffset;
	private LayoutElement le;
	void Awake(){

	}
	void Start () {

		le = GetComponent<LayoutElement>();
	}
	
	// Update is called once per frame
	void Update () {
		if(source!=null){
			// Fetches the LayoutElement here if Start has not cached it yet.
			if(this.le==null){
				this.Start();
			}
			if(controlHeight){
				// Example: a source height of 40 with heightOffset 10 sets both preferred and
				// minimum height to 50.
				le.preferredHeight = source.rect.height + heightOffset;
				le.minHeight = source.rect.height + heightOffset;
			}

			if(controlWidth){
				le.preferredWidth = source.rect.width + widthOffset;
				le.minWidth = source.rect.width + widthOffset;
			}
		}

	}
}

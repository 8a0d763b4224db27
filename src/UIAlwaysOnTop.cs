/*
 * On Awake, replaces the attached Graphic's material with onTopMaterial when one is assigned.
 * Otherwise the graphic keeps its current material.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Graphic))]
public class UIAlwaysOnTop : MonoBehaviour {

	public Material onTopMaterial;

	[ExecuteInEditMode]
	void Awake () {
		if(this.onTopMaterial != null){
			this.GetComponent<Graphic>().material = this.onTopMaterial;
		}
	}
}

/*
 * Base component for gaze-driven UI elements. Pointer enter and exit events set a triggering flag
 * and call the virtual OnGazeStart and OnGazeExit hooks, but only while isEnabled returns true.
 * Subclasses override the empty hooks and isEnabled. The click handler does nothing here.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GazeActionUI : MonoBehaviour,
IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
	public bool continuousGaze = false;

	private bool triggering = false;
	public float triggerTime = 2f;


	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData){
		if(this.isEnabled()){
			this.triggering = true; 
			OnGazeStart();
		}
	}
	
	void IPointerExitHandler.OnPointerExit(PointerEventData eventData){
		if(this.isEnabled()){
			this.triggering = false;
			OnGazeExit();
		}else{
			// If isEnabled turned false after the gaze entered, exit skips OnGazeExit but still
			// clears the flag and calls OnGazeLeave on the reticle's gaze. The cast requires
			// gazePointer to be a PlayerReticle.
			if(this.triggering){
				this.triggering = false;
				((PlayerReticle)GazeInputModule.gazePointer).gaze.OnGazeLeave();
			}
		}

	}
	
	void IPointerClickHandler.OnPointerClick (PointerEventData eventData)
	{
	}

	public virtual bool isEnabled(){
		return true;
	}
	
	public virtual void Action(){
		
	}
	
	public virtual void OnGazeStart (){
		
	}

	public virtual void OnGazeExit (){
		
	}
	public virtual void OnGazeStay (Vector3 intersectionPos){

	}
}

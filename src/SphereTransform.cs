/*
 * Projects the object onto a sphere of radius distance around the world origin by scaling its
 * position. It then turns the object's forward axis to point away from the main camera. This runs
 * on enable and whenever Recalculate is called.
 */
using UnityEngine;

public class SphereTransform : MonoBehaviour {
	public float distance;
	
	public void Recalculate(){
		Vector3 position = this.transform.position;
		var r = Mathf.Sqrt(position.x * position.x + position.y * position.y + position.z * position.z);
		// For example, position (0,0,500) with distance 250 gives a factor of 0.5 and ends at
		// (0,0,250).
		float o = this.distance / r;
		position = position * o;
		this.transform.position = position;
		
		transform.LookAt(2 * transform.position - Camera.main.transform.position);
	}

	void OnEnable(){
		this.Recalculate();
	}

}

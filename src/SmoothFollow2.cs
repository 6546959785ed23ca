/*
 * Places this transform at a point height above and distance behind the target, in the target's
 * local space, and turns it to face the target. With followBehind false, the point is in front of
 * the target instead. Nothing runs automatically. Callers call ShouldUpdate each frame to ease
 * toward the goal, or SetPosition to jump there at once.
 */
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour {

	public Transform target;
	public float distance = 3.0f;
	public float height = 3.0f;
	public float damping = 5.0f;
	public bool smoothRotation = true;
	public bool followBehind = true;
	public float rotationDamping = 10.0f;

	public void ShouldUpdate(float dt) {
		Vector3 wantedPosition;
		if (followBehind) {
			wantedPosition = target.TransformPoint (0.0f, height, -distance);
		} else {
			wantedPosition = target.TransformPoint (0.0f, height, distance);
		}

		// Lerp clamps t to 1, so dt 0.016 times damping 5 gives 0.08, moving 8% of the gap per
		// call. A dt of 0.2 or more snaps straight to the goal.
		transform.position = Vector3.Lerp (transform.position, wantedPosition, dt * damping);

		if (smoothRotation) {
			var wantedRotation = Quaternion.LookRotation (target.position - transform.position, target.up);
			transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, dt * rotationDamping);
		} else {
			transform.LookAt (target, target.up);
		}
	}
	
	public void SetPosition() {
		Vector3 wantedPosition;
		if (followBehind) {
			wantedPosition = target.TransformPoint (0.0f, height, -distance);
		} else {
			wantedPosition = target.TransformPoint (0.0f, height, distance);
		}

	transform.position = wantedPosition;
		
		if (smoothRotation) {
			var wantedRotation = Quaternion.LookRotation (target.position - transform.position, target.up);
		transform.rotation = wantedRotation;
		} else {
			transform.LookAt (target, target.up);
		}
	}

    public void ShouldUpdate(){ ShouldUpdate(Time.deltaTime);}
}

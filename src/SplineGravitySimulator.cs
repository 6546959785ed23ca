/*
 * Turns off Unity gravity and instead pulls the Rigidbody toward the nearest point on the spline
 * with an inverse-square force. This runs in FixedUpdate so the force follows physics steps.
 */
using UnityEngine;

[AddComponentMenu ("SuperSplines/Animation/Gravity Animator")]
public class SplineGravitySimulator : MonoBehaviour {

	public Spline spline;
	public float gravityConstant = 9.81f;
	public int iterations = 5;

	// Use this for initialization
	void Start () {
		this.GetComponent<Rigidbody>().useGravity = false;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(this.GetComponent<Rigidbody>() == null || spline == null)
			return;

		float t = spline.GetClosestPointParam(this.GetComponent<Rigidbody>().position,iterations,0,1);

		Vector3 v = spline.GetPositionOnSpline(t);

		Vector3 dist = v - this.GetComponent<Rigidbody>().position;

		// dist divided by the cube of its length gives a unit direction over distance squared. At
		// 2 units the force is gravityConstant × mass / 4 toward the spline.
		Vector3 acc = dist * Mathf.Pow(dist.magnitude,-3) * gravityConstant * this.GetComponent<Rigidbody>().mass;

		this.GetComponent<Rigidbody>().AddForce(acc);
	}
}

/*
 * Each frame, when both target and spline are set, finds the spline parameter closest to the
 * target and adds offset. It wraps the result into 0..1 and places this object at that point, so
 * the object follows the target along the curve.
 */
using UnityEngine;

[AddComponentMenu ("SuperSplines/Animation/Closest Point Animator")]
public class SplineAnimatorClosestPoint : MonoBehaviour {

	public Spline spline;
	public Transform target;
	public float offset;

	public WrapMode wMode = WrapMode.Clamp;
	public int iterations = 5;
	public float diff = 0.5f;

	// Update is called once per frame
	void Update () {
		if(target == null || spline == null)
			return;

		// iterations sets how many refinement passes the closest-point search uses. diff is never
		// read here.
		float t = WrapValue(spline.GetClosestPointParam(target.position, iterations, 0.0f, 1.0f) + offset, 0.0f, 1.0f, wMode);
		this.transform.position = spline.GetPositionOnSpline(t);
		this.transform.rotation = spline.GetOrientationOnSpline(t);
	}
	
	float WrapValue(float v, float start, float end, WrapMode wMode)
	{
		switch(wMode)
		{
		case WrapMode.Clamp:
		case WrapMode.ClampForever:
			return Mathf.Clamp(v,start,end);
		case WrapMode.Default:
		case WrapMode.Loop:
			return Mathf.Repeat(v,end-start) + start;
		case WrapMode.PingPong:
			return Mathf.PingPong(v,end-start) + start;
		default:
			return v;
		}
	}
}

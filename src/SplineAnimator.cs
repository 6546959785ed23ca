/*
 * Each frame advances a time value by speed, wraps time plus offset into 0..1 and places this
 * object at that point on the spline. For example, with Loop 1.25 becomes 0.25, with PingPong it
 * becomes 0.75 and with Clamp it becomes 1.
 */
using UnityEngine;

[AddComponentMenu ("SuperSplines/Animation/Regular Animator")]
public class SplineAnimator : MonoBehaviour {

	public Spline spline;
	public float offSet;
	public float passedTime;
	public WrapMode wrapMode = WrapMode.Clamp;
	public float speed = 1.0f;

	// Update is called once per frame
	void Update () {
		passedTime += Time.deltaTime * speed;

		float t = WrapValue(passedTime + offSet, 0.0f, 1.0f, wrapMode);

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
			// Any WrapMode not listed here returns v unwrapped, which may fall outside 0..1.
			return v;
		}
	}
}

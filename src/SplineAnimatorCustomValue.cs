/*
 * Moves this object along the spline like the regular animator. It also tints the object using the
 * spline's custom value at the same parameter, blending from red at 0 to blue at 1.
 */
using UnityEngine;

[AddComponentMenu ("")]
[RequireComponent (typeof(MeshRenderer))]
public class SplineAnimatorCustomValue : MonoBehaviour {

	public Spline spline;
	public float offSet;
	public float passedTime;
	public WrapMode wrapMode = WrapMode.Clamp;
	public float speed = 1.0f;

	// Update is called once per frame
	void Update () {
		passedTime += Time.deltaTime * speed;

		float t = WrapValue(passedTime + offSet, 0.0f, 1.0f, wrapMode);

		float customValue = spline.GetCustomValueOnSpline(t);

		this.transform.position = spline.GetPositionOnSpline(t);
		this.transform.rotation = spline.GetOrientationOnSpline(t);

		// For example, a custom value of 0.25 gives 0.75 red plus 0.25 blue. Values outside 0..1
		// push the channels beyond that range.
		GetComponent<Renderer>().material.color = (Color.red * (1 - customValue)) + (Color.blue * customValue);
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

/*
 * Maps a 0 to 1 progress value to a colour by sampling the gradient when enabled, or by blending
 * two colours otherwise.
 */
using UnityEngine;
[System.Serializable]
public class ColorTween
{
	public bool useGradient;
	
	public Gradient gradient;
	public Color startColor;
	public Color endColor;
	public Color Evaluate(float uniformValue)
	{
		if(useGradient)
			return gradient.Evaluate(uniformValue);
		return Color.Lerp(startColor, endColor, uniformValue);
	}
}

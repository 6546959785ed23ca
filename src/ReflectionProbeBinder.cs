/*
 * Holds a texture slot and a shared static texture; enabling the component does no work.
 */
using UnityEngine;

public class ReflectionProbeBinder : MonoBehaviour
{
	public Texture reflectionProbeTarget;

	static Texture reflectionProbe;

	void OnEnable()
	{
	}

}

/*
 * A component with empty Start and Update methods, so it changes no behaviour.
 */
using UnityEngine;

public class CameraSteerResponser : MonoBehaviour
{
	
	void Start ()
	{
	
	}
	
	void Update () {
	
	}
}

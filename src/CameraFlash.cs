/*
 * Each frame, eases the shared static flash value toward zero and sets this object's Light
 * intensity to one tenth of it.
 */
using UnityEngine;
using Gameplay;

public class CameraFlash : MonoBehaviour
{
	//shared all
	public static float flashLifht=0;
	
	//private
	private Light m_light;
	
	// Use this for initialization
	void Start () 
	{
		m_light=GetComponent<Light>();
	}
	
	void Update () 
	{
		flashLifht=Mathf.Clamp01(Mathf.Lerp(flashLifht,0,GlobalTimer.realDeltaTime*3));
		
		if(m_light!=null)
			m_light.intensity=flashLifht/10;
	}
}

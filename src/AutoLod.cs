/*
 * Each frame, shows only the child mesh renderers within lod_distance of the main camera. The list
 * is collected on enable and includes inactive children.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoLod : MonoBehaviour {

	private List<MeshRenderer> renderers;
	public float lod_distance = 50;

	void OnEnable () {
		renderers = new List<MeshRenderer>();
		GetComponentsInChildren(true,renderers);
	}
	
	void Update () {
		if(Camera.main==null || renderers==null){
			return;
		}
		Vector3 pos = Camera.main.transform.position;
		foreach(MeshRenderer rend in renderers){
			rend.enabled = Vector3.Distance(pos,rend.transform.position) < lod_distance; 
		}
	}
}

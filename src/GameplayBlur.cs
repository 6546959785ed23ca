/*
 * Start and Update are empty, so the component adds no behaviour to its object.
 */
using UnityEngine;

public class GameplayBlur : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

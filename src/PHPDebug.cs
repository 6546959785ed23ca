/*
 * Empty MonoBehaviour whose constructor, Start and Update do nothing.
 */
using UnityEngine;

public class PHPDebug : MonoBehaviour
{
	public PHPDebug()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}

/*
 * Also runs in the editor: while editMode is set, renders this object's Camera into cubemap every
 * Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderSkybox : MonoBehaviour
{
	public bool
		editMode;

	public Camera inCamera
	{
		get
		{
			return GetComponent<Camera>();
		}
	}

	public Cubemap
		cubemap;



	void Update ()
	{
		if (editMode && inCamera != null)
		{
			inCamera.RenderToCubemap(cubemap);
		}
    }
}

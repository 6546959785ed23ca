/*
 * Pushes a cubemap and a _Boost value into every child renderer's property block, in edit mode
 * too, whenever the gameplay toggle changes.
 */
using UnityEngine;
using Gameplay;

[ExecuteInEditMode]
public class CubeMapSwap : MonoBehaviour {

	[System.NonSerialized] 
	private int last=-1;
	
	public Texture gameplayCubemap;
	public Texture mainMenuCubemap;
	public bool gameplay=false;
	
	void Update () {
		// last is -1 before the first update, otherwise the state applied last.
		bool ch=last==-1;
		ch|=!(gameplay == (last==1));
		
		if(ch){
			MeshRenderer[] meshrs=GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer r in meshrs){
				MaterialPropertyBlock mpb=new MaterialPropertyBlock();
				r.GetPropertyBlock(mpb);
				mpb.SetFloat("_Boost",gameplay?1:0);
				mpb.SetTexture("_Cube",gameplay?gameplayCubemap:mainMenuCubemap);
				r.SetPropertyBlock(mpb);
			}
		}
		last=gameplay?1:0;
	}
}

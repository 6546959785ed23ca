using UnityEngine;
using HierarchyWindowExtension;

namespace LannoRen
{
	/// <summary>
	/// Makes sure that the naming scheme for next awake will be correct.
	/// Also makes sure that the root has readable name - not just "Canvas/root".
	/// </summary>
	[ExecuteInEditMode]
	[Icon("canvas.psd", typeof(Canvas))]
	public class CanvasHelper : MonoBehaviour
	{
		public const string liner=" ----------------------------------------------------------------------------------";
		
		[System.NonSerialized]
		private Canvas canvas;
		public string m_name="Canvas";
		
		void Update()
		{
			if(!Application.isPlaying)
			{
				// In the editor only, the object is renamed to the chosen name plus the render
				// mode plus a dashed line. The name is assigned only when it differs, which avoids
				// dirtying the scene every frame.
				string litlname=m_name;
				if(canvas==null)
					canvas=GetComponent<Canvas>();
				if(canvas!=null){
					switch (canvas.renderMode) 
					{
					case RenderMode.ScreenSpaceCamera:
						litlname+=" - Screen";
						break;
					case RenderMode.ScreenSpaceOverlay:
						litlname+=" - Screen Overlay";
					break;
					case RenderMode.WorldSpace:
						litlname+=" - World Space";
						break;
					}
					litlname+=liner;
					if(base.name!=litlname)
						base.name=litlname;
				}	
			}
		}
	}
}

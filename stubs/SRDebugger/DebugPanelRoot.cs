// Stand-in for SRDebugger's DebugPanelRoot, the root object of the debug panel's UI: while the panel shows, its object
// is active; its Close (the panel's close button) or the object hidden closes the panel, and the service's
// HideDebugPanel hides the object.
using UnityEngine;

namespace SRDebugger.UI
{
	public class DebugPanelRoot : MonoBehaviour
	{
		internal static DebugPanelRoot current;

		void Awake()
		{
			current = this;
		}

		public void Close()
		{
			SRDebug.Instance.HideDebugPanel();
		}

		void OnDisable()
		{
			if (SRDebug.Instance.IsDebugPanelVisible)
			{
				SRDebug.Instance.HideDebugPanel();
			}
		}
	}
}

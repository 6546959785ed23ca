// Stand-in for SRDebugger's entry point SRDebug and its debug service: the debug panel's visibility is kept and its
// root object (DebugPanelRoot, where the scene has one) shown or hidden with it; nothing is drawn. The options the
// panel would list are the game's own SROptions.Current.
using SRDebugger.Services;
using SRDebugger.UI;

public static class SRDebug
{
	static readonly IDebugService instance = new DebugService();

	public static IDebugService Instance
	{
		get { return instance; }
	}

	sealed class DebugService : IDebugService
	{
		public bool IsDebugPanelVisible { get; private set; }

		public void ShowDebugPanel(bool requireEntryCode = true)
		{
			IsDebugPanelVisible = true;
			if (DebugPanelRoot.current != null)
			{
				DebugPanelRoot.current.gameObject.SetActive(true);
			}
		}

		public void HideDebugPanel()
		{
			IsDebugPanelVisible = false;
			if (DebugPanelRoot.current != null)
			{
				DebugPanelRoot.current.gameObject.SetActive(false);
			}
		}
	}
}

namespace SRDebugger.Services
{
	public interface IDebugService
	{
		bool IsDebugPanelVisible { get; }

		void ShowDebugPanel(bool requireEntryCode = true);

		void HideDebugPanel();
	}
}

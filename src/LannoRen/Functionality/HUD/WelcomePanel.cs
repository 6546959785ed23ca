/*
 * A player panel holding references to three sub-panels; its activation overrides are empty and do
 * not call the base versions.
 */
using LannoRen.Layout;
using UnityEngine;

namespace LannoRen.Functionality.HUD
{
	public class WelcomePanel : PlayerPanel
	{
		public Panel firstPanel;
		public Panel newSeasonPanel;
		public Panel highCashPanel;
	
		public WelcomePanel()
		{
		}
		
		protected override void OnActivate(bool instant = true)
		{
		}

		protected override void OnDeactivate(bool instant = true)
		{
		}
	}
}

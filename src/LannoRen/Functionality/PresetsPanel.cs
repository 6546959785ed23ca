/*
 * Lets a player pick one preset from a row of icon tweens. Clicking an icon's parent Button,
 * Previous or Next each change preset, with OnPreChange receiving the old value and OnPostChange
 * the new one. The setter passes the value through FitInTab against the icon list. While
 * activated, it calls Toggle on each icon, with true only for the index equal to preset.
 */
using LannoRen.AiTweens;
using LannoRen.Layout;
using UnityEngine;

namespace LannoRen.Functionality
{
	public class PresetsPanel : PlayerPanel
	{
		[SerializeField]
		private System.Collections.Generic.List<Tween> m_Icons = new System.Collections.Generic.List<Tween>();

		private int _preset = -1;

		public System.Action<int> OnPreChange;
		public System.Action<int> OnPostChange;

		public PresetsPanel()
		{
		}

		public int preset
		{
			get
			{
				return _preset;
			}
			set
			{
				_preset = value;
				_preset = _preset.FitInTab(m_Icons);
				if (IsActivated)
				{
					UpdateTweens();
				}
			}
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			for (var a = 0; a < m_Icons.Count; a++)
			{
				// A per-iteration copy: capturing a directly would give every listener the loop's
				// final value.
				var _id = a;
				UnityEngine.UI.Button parent = m_Icons[a].transform.parent.GetComponent<UnityEngine.UI.Button>();
				parent.onClick.RemoveAllListeners();
				parent.onClick.AddListener(() =>
				{
					Change(_id);
				});
			}
		}

		protected override void OnActivate(bool instant = true)
		{
			base.OnActivate(instant);
			preset = player.currentPreset;
			// Refreshes even if the setter skipped it because IsActivated was still false.
			UpdateTweens();
		}

		protected override void OnDeactivate(bool instant = true)
		{
			base.OnDeactivate(instant);
		}

		[SmartEventBinding]
		private void Previous()
		{
			// Previous and Next ignore input while inactive; Change, reached from icon clicks, has
			// no such check.
			if (!base.IsActivated)
			{
				return;
			}
			if (OnPreChange != null)
			{
				OnPreChange(this.preset);
			}
			this.preset--;
			if (OnPostChange != null)
			{
				OnPostChange(this.preset);
			}
		}

		[SmartEventBinding]
		private void Next()
		{
			if (!base.IsActivated)
			{
				return;
			}
			if (OnPreChange != null)
			{
				OnPreChange(this.preset);
			}
			this.preset++;
			if (OnPostChange != null)
			{
				OnPostChange(this.preset);
			}
		}

		private void Change(int id)
		{
			if (OnPreChange != null)
			{
				OnPreChange(this.preset);
			}
			this.preset = id;
			if (OnPostChange != null)
			{
				OnPostChange(this.preset);
			}
		}

		private void UpdateTweens()
		{
			for (int i = 0; i < this.m_Icons.Count; i++)
			{
				m_Icons [i].Toggle(i == this.preset, false);
			}
		}
	}
}

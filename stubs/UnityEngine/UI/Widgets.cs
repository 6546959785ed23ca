// Stand-in for UnityEngine.UI's ScrollRect (normalizedPosition moves the content inside the viewport), Dropdown and InputField.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }

		RectTransform viewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

		// 0 when the content's lower-left edge meets the view's, 1 when its upper-right edge does.
		public Vector2 normalizedPosition
		{
			get
			{
				Rect view = viewRect.rect;
				Rect bounds = ContentBounds();
				return new Vector2(Normalized(view.xMin, view.width, bounds.xMin, bounds.width), Normalized(view.yMin, view.height, bounds.yMin, bounds.height));
			}
			set
			{
				if (content == null)
					return;
				Rect view = viewRect.rect;
				Rect bounds = ContentBounds();
				float dx = (view.xMin - value.x * (bounds.width - view.width)) - bounds.xMin;
				float dy = (view.yMin - value.y * (bounds.height - view.height)) - bounds.yMin;
				if (bounds.width <= view.width)
					dx = 0f;
				if (bounds.height <= view.height)
					dy = 0f;
				Vector3 local = content.localPosition;
				content.localPosition = new Vector3(local.x + dx, local.y + dy, local.z);
			}
		}

		static float Normalized(float viewMin, float viewSize, float contentMin, float contentSize)
		{
			if (contentSize <= viewSize)
				return viewMin > contentMin ? 1f : 0f;
			return (viewMin - contentMin) / (contentSize - viewSize);
		}

		// The content's rect in the view's local space.
		Rect ContentBounds()
		{
			if (content == null)
				return new Rect();
			Rect r = content.rect;
			Vector3 a = viewRect.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMin, r.yMin)));
			Vector3 b = viewRect.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMax, r.yMax)));
			return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}
	}

	public class Dropdown : Selectable
	{
		[System.Serializable]
		public class OptionData
		{
			public OptionData(string text) { this.text = text; }

			public string text { get; set; }
		}

		// Fires when the value changes (the chosen index is not passed: the calls here take no dynamic argument).
		[System.Serializable]
		public class DropdownEvent : Events.UnityEvent { }

		readonly List<OptionData> m_Options = new List<OptionData>();
		int m_Value;
		DropdownEvent m_OnValueChanged = new DropdownEvent();

		protected Dropdown() { }

		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// The Text that shows the chosen option.
		public Text captionText { get; set; }
		public List<OptionData> options { get { return m_Options; } }

		public int value
		{
			get { return m_Value; }
			set
			{
				int clamped = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
				if (m_Value == clamped)
					return;
				m_Value = clamped;
				RefreshShownValue();
				m_OnValueChanged.Invoke();
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
				m_Options.Add(new OptionData(option));
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
		}
	}

	// The scripts only hold references to input fields.
	public class InputField : Selectable
	{
		protected InputField() { }
	}
}

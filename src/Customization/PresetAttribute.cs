using UnityEngine;

namespace Customization
{
	/// <summary>
	/// Attribute used to make a float or int variable in a script be presets betwen values;
	/// </summary>
	public class PresetAttribute : PropertyAttribute
	{
		/// <summary>
		/// Upper bound of the preset range.
		/// </summary>
		public int max;
		public PresetAttribute(int max)
		{
			this.max = max;
		}
	}
}

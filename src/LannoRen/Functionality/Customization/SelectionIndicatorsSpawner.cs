/*
 * Places one selection marker over each active anchor of the parts a customization traveler lists,
 * cloning a hidden template under this object. Markers are kept per anchor and reused on later
 * calls. Each marker shows only while the traveler's current part is the one it was made for.
 */
using System.Collections.Generic;
using UnityEngine;
using Customization;
namespace LannoRen.Functionality.Customization
{
	public class SelectionIndicatorsSpawner : MonoBehaviour
	{
		[SerializeField]
		SelectionIndicator m_SelectionIndicatorTemplate;

		public Dictionary<global::Customization.Anchor3d, SelectionIndicator> selectionIndicators = new Dictionary<global::Customization.Anchor3d, SelectionIndicator>();

		void Awake()
		{
			// The template stays hidden so it never shows itself; clones start inactive too, which
			// is why new markers are switched on explicitly.
			m_SelectionIndicatorTemplate.gameObject.SetActive(false);
		}

		/// <summary>
		/// Destroys the markers' objects and forgets them, so later deploys create
		/// new ones for the same anchors.
		/// </summary>
		public void RemoveIcons()
		{
			foreach (var selectionIndicator in selectionIndicators.Values)
				Destroy(selectionIndicator.gameObject);
			selectionIndicators.Clear();
		}

		public void DeployIcons<T>(global::Customization.CustomizationTraveler<T> traveler) where T : global::Customization.IAnchors, global::Customization.IMove
		{
			var controlers = traveler.getList();
			foreach (var selectionIndicator in selectionIndicators.Values)
			{
				selectionIndicator.gameObject.SetActive(false);
			}
			
			foreach (var controler in controlers)
			{
				if ((object)controler != null)
					foreach (var anchor in controler.anchors)
					{
						if (anchor.gameObject.activeInHierarchy)
						{
							if (selectionIndicators.ContainsKey(anchor))
							{
								selectionIndicators[anchor].gameObject.SetActive(true);
							}
							else
							{
								var newSelectionIndicator = Instantiate(m_SelectionIndicatorTemplate.gameObject, transform).GetComponent<SelectionIndicator>();

								selectionIndicators.Add(anchor, newSelectionIndicator);

								newSelectionIndicator.anchor = anchor;
								newSelectionIndicator.targetController = controler;
								// The lambda captures this call's traveler, so a marker reused by
								// a later call still checks the traveler it was created with.
								newSelectionIndicator.visibleFunction = () => { return (object)traveler.current == (object)newSelectionIndicator.targetController; };
								newSelectionIndicator.gameObject.SetActive(true);
							}
						}
					}
			}
		}
	}
}

/*
 * Maps each GUI root to one lazily created GUIControllerInstance and exposes static calls that
 * route panel, popup and back requests to the right instance. Calls that take a caller resolve its
 * root through IGetGUIRoot or a root search. When no root is resolved, the plural lookup returns
 * every known instance, so the request goes to all roots. Panel opening runs through
 * AInvokeSkipFrame instead of running at once, and the interface sounds are played from here.
 */
using System.Collections.Generic;
using LannoRen.Layout.Internal;
using UnityEngine;

namespace LannoRen.Layout {

	public class GUIController {
		/// <summary>
		/// Shared by every caller; entries stay until UnMapGUIControllerInstance removes them.
		/// </summary>
		private static Dictionary<GUIRoot, GUIControllerInstance> instances = new Dictionary<GUIRoot, GUIControllerInstance>();

		/// <summary>
		/// Returns a one-element array for a resolved root, otherwise a snapshot of every
		/// registered instance.
		/// </summary>
		private static GUIControllerInstance[] MapGUIControllerInstances (Component component) {
			GUIRoot instance = null;
			if (component is IGetGUIRoot) {
				instance = (component as IGetGUIRoot).guiRoot;
			} else {
				instance = Utilities.FindRootGUIController(component);
			}

			if (instance != null) {
				return new List<GUIControllerInstance>(1) { MapGUIControllerInstance(instance) }.ToArray();
			} else {
				return new List<GUIControllerInstance>(instances.Values).ToArray();
			}
		}

		private static GUIControllerInstance MapGUIControllerInstance (Component component) {
			GUIRoot instance = null;
			if (component is IGetGUIRoot) {
				instance = (component as IGetGUIRoot).guiRoot;
			} else {
				instance = Utilities.FindRootGUIController(component);
			}

			if (instance != null) {
				return MapGUIControllerInstance(instance);
			} else {
				return null;
			}
		}

		/// <summary>
		/// The new instance is stored before Init runs, so a lookup for the same root made during
		/// Init finds it instead of creating a second one.
		/// </summary>
		private static GUIControllerInstance MapGUIControllerInstance (GUIRoot root) {
			if (instances.ContainsKey(root)) {
				return instances[root];
			}

			instances.Add(root, new GUIControllerInstance());
			GUIControllerInstance instance = instances[root];
			instance.Init(root);

			return instance;
		}

		/// <summary>
		/// After removal, the next lookup for this root creates and initialises a fresh instance.
		/// </summary>
		public static void UnMapGUIControllerInstance (GUIRoot root) {
			if (instances.ContainsKey(root)) {
				instances[root].ReleaseLoaders();
				instances.Remove(root);
			}
		}

		public static GUIControllerInstance Init (GUIRoot root) {
			return MapGUIControllerInstance(root);
		}

		/// <summary>
		/// Only acts in play mode.
		/// </summary>
		public static void CloseAllPanels (Component caller = null) {
			if (Application.isPlaying) {
				foreach(var item in MapGUIControllerInstances(caller)) {
					item.CloseAllPanels();
				}
			}
		}

		/// <summary>
		/// The back sound plays once, however many instances handled the call, including none.
		/// </summary>
		public static void Back (Component caller = null) {
			foreach(var item in MapGUIControllerInstances(caller)) {
				item.Back();
			}
			SingletonBehaviour<GUISoundController>.instance.Play("back");
		}

		public static void RemoveBack (int backID, Component caller = null) {
			foreach(var item in MapGUIControllerInstances(caller)) {
				item.RemoveBack(backID);
			}
		}

		public static void OpenPopup (Component caller, string alias, bool instant = false) {
			GUIControllerInstance instance = MapGUIControllerInstance(caller);
			if (instance != null) {
				instance.OpenPopup(alias, instant);
			}
		}

		/// <summary>
		/// Both the open and the sound run inside AInvokeSkipFrame.
		/// </summary>
		public static void OpenPanel (Panel panel, Panel m_panelToQuit, bool closeNeighbours = true, bool pushBack = true) {
			GUIControllerInstance instance = MapGUIControllerInstance(panel);
			if (instance != null) {
				IndependetSingletonBehaviour<AInvokeManager>.instance.AInvokeSkipFrame(()=> {
					instance.OpenPanel(panel, m_panelToQuit, closeNeighbours, pushBack);
					SingletonBehaviour<GUISoundController>.instance.Play("user open panel");
				});
			}
		}

		/// <summary>
		/// Wraps the single panel in a list and hands it to OpenPanels.
		/// </summary>
		public static void OpenSinglePanel (Panel panel, List<Panel> m_panelToQuit, bool closeNeighbours = true, bool pushBack = true) {
			OpenPanels(new List<Panel>(1) { panel }, m_panelToQuit, closeNeighbours, pushBack);
		}

		/// <summary>
		/// The instance comes from the first panel to open, otherwise from the first panel to quit;
		/// with both lists null or empty nothing happens.
		/// </summary>
		public static void OpenPanels (List<Panel> panels, List<Panel> panelToQuits, bool closeNeighbours = true, bool pushBack = true) {
			GUIControllerInstance instance = null;

			if (panels != null && panels.Count > 0) {
				instance = MapGUIControllerInstance(panels[0]);
			} else if (panelToQuits != null && panelToQuits.Count > 0) {
				instance = MapGUIControllerInstance(panelToQuits[0]);
			} else {
				return;
			}

			if (instance != null) {
				IndependetSingletonBehaviour<AInvokeManager>.instance.AInvokeSkipFrame(()=>{
					instance.OpenPanels(panels, panelToQuits, closeNeighbours, pushBack);
					SingletonBehaviour<GUISoundController>.instance.Play("user open panel");
				});
			}
		}

		public static void RegistrPanelActivation (Panel panel) {
			GUIControllerInstance instance = MapGUIControllerInstance(panel);
			if (instance != null) {
				instance.RegistrPanelActivation(panel);
			}
		}
	}
}

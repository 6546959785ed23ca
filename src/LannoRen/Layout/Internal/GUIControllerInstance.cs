/*
 * Collects every Panel under the GUIRoot's canvases into main, loader, quit and popup lists, and
 * drives them through a stack of BackAction history entries. Init must run first: it fills the
 * lists, then either opens the main panels at once or waits for a loader panel to deactivate.
 * OpenPanel and OpenPanels close sibling panels and any panels given to quit, open the targets,
 * and can push an entry that replays that state. Back closes open popups first, stops if an active
 * panel blocks it, and otherwise undoes the newest entry and replays the one beneath.
 * RegistrPanelActivation keeps the active and aliased lists in step with each panel's IsActivated
 * state.
 */
using System;
using System.Collections.Generic;
using AiDebug.Utilities;
using UnityEngine;

namespace LannoRen.Layout.Internal
{
    public class GUIControllerInstance
    {
        /// <summary>
        /// Read only by OpenPanels, which passes it to every Deactivate and Activate it performs;
        /// OpenPanel does not use it.
        /// </summary>
        public static bool forceImedietly = false;
        public GUIRoot guiRoot;

        /// <summary>
        /// Set only by InitOpenAllMainPanels; until then Back stops after the popup and blocker
        /// checks, since the history is still empty.
        /// </summary>
        private bool mainPanelsWasOpenned;
        /// <summary>
        /// Popups keyed by alias, filled by Init; the first panel with a given alias is kept, and
        /// later ones are logged and left out.
        /// </summary>
        private readonly Dictionary<string, Panel> popupsAliases = new Dictionary<string, Panel>();

        /// <summary>
        /// Panels currently activated, kept by RegistrPanelActivation; Back scans it for blockers
        /// and CloseAllPanels deactivates everything in it.
        /// </summary>
        [NonSerialized]
        private List<Panel> activePanels = new List<Panel>();

        /// <summary>
        /// The last Quit-type panel Init found; it can be null, which Back treats as allowing the
        /// bottom history entry to replay.
        /// </summary>
        private Panel quitPanel;
        /// <summary>
        /// Activated panels with a non-empty alias, sorted with PanelComparasion so a nested panel
        /// comes before its ancestors.
        /// </summary>
        [NonSerialized]
        private List<Panel> m_aliasedPanels = new List<Panel>();

        private List<Panel> mainPanels = new List<Panel>();

        private List<Panel> popupPanels = new List<Panel>();
        
        private List<Panel> loadingPanels = new List<Panel>();

        /// <summary>
        /// Back history: InitOpenAllMainPanels pushes the entry that reopens the main panels, and
        /// OpenPanel or OpenPanels push one per call when pushBack is set; Back never pops the last
        /// remaining entry.
        /// </summary>
        private readonly Stack<BackAction> backActions = new Stack<BackAction>();

        private BackAction openAllMainPanelsBackAction;

        public List<Panel> aliasedPanels
        {
            get
            {
                return m_aliasedPanels;
            }
        }

        /// <summary>
        /// Empties the type lists, alias map and history so Init can rebuild them; activePanels,
        /// aliasedPanels and quitPanel are left as they are.
        /// </summary>
        private void Clear()
        {
            mainPanels.Clear();
            popupPanels.Clear();
            backActions.Clear();
            loadingPanels.Clear();
            backActions.Clear();
            popupsAliases.Clear();
        }

        /// <summary>
        /// Stores the root first, because the parameterless Init reads guiRoot straight away.
        /// </summary>
        public void Init(GUIRoot guiRoot)
        {
            this.guiRoot = guiRoot;
            Init();
        }

        public void Init()
        {
            mainPanelsWasOpenned = false;
            var canvass = guiRoot.GetComponentsInChildren<Canvas>();

            Clear();
            foreach (var canvas in canvass)
            {
                // Passing true includes inactive GameObjects, so panels hidden at startup are
                // still sorted into the lists.
                var panels = canvas.GetComponentsInChildren<Panel>(true);

                foreach (var panelInt in panels)
                {
                    if (panelInt.panelType == PanelType.MainPanel)
                    {
                        mainPanels.Add(panelInt);
                    }
                    else if (panelInt.panelType == PanelType.Loader)
                    {
                        loadingPanels.Add(panelInt);
                    }
                    else if (panelInt.panelType == PanelType.Quit) quitPanel = panelInt;
                    else if (panelInt.panelType == PanelType.Popup)
                    {
                        popupPanels.Add(panelInt);

                        if (panelInt.usePanelAlias)
                        {
                            if (popupsAliases.ContainsKey(panelInt.alias))
                            {
                                Debug.LogError("Alias allready exist: " + panelInt.alias);
                                // continue skips only the alias registration; the panel is already
                                // in popupPanels, so Back can still close it.
                                continue;
                            }

                            popupsAliases.Add(panelInt.alias, panelInt);
                        }
                    }
                }
            }
            // Outside play mode only the lists are built and nothing is opened.
            if (Application.isPlaying)
            {
                if (loadingPanels.Count > 0)
                {
                    // Each loader is shown and subscribed; every time any loader raises
                    // onDeactivateCalled, InitOpenAllMainPanels runs and pushes another open-all
                    // entry.
                    foreach (var panel in loadingPanels)
                    {
                        panel.ActivateWithAwareOfType();
                        panel.onDeactivateCalled -= OnLoaderDeactivated;
                        panel.onDeactivateCalled += OnLoaderDeactivated;
                    }
                }
                else
                {
                    InitOpenAllMainPanels();
                }
            }
        }

        private void OnLoaderDeactivated(bool instant)
        {
            InitOpenAllMainPanels();
        }

        /// <summary>
        /// Unsubscribes from the loaders when the root is unmapped; the next instance subscribes again.
        /// </summary>
        public void ReleaseLoaders()
        {
            foreach (var panel in loadingPanels)
            {
                panel.onDeactivateCalled -= OnLoaderDeactivated;
            }
        }

        private static int Depth(Transform t)
        {
            int d = 0;
            while (t.parent != null)
            {
                t = t.parent;
                d++;
            }
            return d;
        }

        /// <summary>
        /// Puts a descendant before its ancestor: -1 when a is inside b, 1 when b is inside a, and
        /// unrelated panels are ordered by hierarchy depth, deeper first.
        /// </summary>
        private int PanelComparasion(Panel a, Panel b)
        {
            if (a.transform.IsChildOf(b.transform))
            {
                return -1;
            }
            if (b.transform.IsChildOf(a.transform))
            {
                return 1;
            }
            return Depth(b.transform).CompareTo(Depth(a.transform));
        }
        /// <summary>
        /// Syncs both lists to panel.IsActivated: an activated panel is added once (duplicates are
        /// checked), any other state removes it, and removing an absent panel does nothing.
        /// </summary>
        public void RegistrPanelActivation(Panel panel)
        {
            if(panel.IsActivated)
            {
                if(activePanels.Contains(panel) == false)
                {
                    activePanels.Add(panel);
                    // Only aliased panels go into aliasedPanels, and that list is re-sorted after
                    // each addition.
                    if (string.IsNullOrEmpty(panel.alias) == false)
                    {
                        aliasedPanels.Add(panel);
                        aliasedPanels.Sort(PanelComparasion);
                    }
                }
            }
            else
            {
                activePanels.Remove(panel);
                aliasedPanels.Remove(panel);
            }
        }
        public void RemoveBack(int backID)
        {

        }

        /// <summary>
        /// Handles one back press in priority order: close all open popups, else stop if an active
        /// panel blocks back, else step the history.
        /// </summary>
        public void Back()
        {
            var popupNotified = false;
            foreach (var popup in popupPanels)
            {
                if (popup.IsActivated)
                {
                    popupNotified = true;
                    popup.Deactivate();                    
                }
            }

            // A press that closed a popup does nothing else, so the history is untouched.
            if (popupNotified) return;

            foreach (var activePanel in activePanels)
            {
                // Null entries are skipped; a blocker must be activated, have its own GameObject
                // active, and have blockBack set.
                if (activePanel!=null && activePanel.IsActivated && activePanel.gameObject.activeSelf && activePanel.blockBack)
                {
                    Debug.Log(("panel: <I>" + activePanel.name + "</I> is blocking back action").ToRichString());
                    return;
                }
            }

            if (mainPanelsWasOpenned)
            {
                // Example: with history [open-all, settings], the settings entry's panels are
                // closed and it is popped, then open-all replays and reopens the main panels.
                if (backActions.Count > 1)
                {
                    backActions.Peek().PerformDeactivate();
                    backActions.Pop();
                    backActions.Peek().PerformAction();
                }
                else if (quitPanel == null || quitPanel.IsActivated)
                {
                    // With only one entry left it is replayed without popping, and only when there
                    // is no quit panel or the quit panel is showing; otherwise the press is
                    // ignored. For the open-all entry this closes the quit panel and reopens the
                    // main panels.
                    backActions.Peek().PerformDeactivate();
                    backActions.Peek().PerformAction();
                }
            }
        }

        public void CloseAllPanels()
        {
            // Deactivates from a snapshot array so the loop is unaffected if activePanels changes
            // during a Deactivate call.
            var apArray = activePanels.ToArray();
            foreach (var activePanel in apArray)
            {
                activePanel.Deactivate();
            }
        }

        /// <summary>
        /// Opens the main panels and pushes the entry Back falls back to: replaying it reopens
        /// them, and because dontThrowUpPanelsToDeactivate is set its deactivation closes the quit
        /// panel without emptying its stack, so it works on every later press.
        /// </summary>
        void InitOpenAllMainPanels()
        {
            OpenAllMainPanels();
            // With no quit panel GetNewSingleStack returns an empty stack, so this entry's
            // deactivation step does nothing.
            openAllMainPanelsBackAction = new BackAction
            {
                dontThrowUpPanelsToDeactivate = true,
                activatePanelsAction = OpenAllMainPanels,
                panelsToDeactivate = BackAction.GetNewSingleStack(quitPanel)
            };
            backActions.Push(openAllMainPanelsBackAction);
            mainPanelsWasOpenned = true;
        }

        /// <summary>
        /// Hides every main panel and shows the quit panel without pushing history; it needs Init
        /// to have found a Quit panel.
        /// </summary>
        public void OpenQuitPanel()
        {
            QuitAllMainPanels();

            quitPanel.Activate();
        }

        void OpenAllMainPanels()
        {
            foreach (var mainPanel in mainPanels)
            {
                mainPanel.ActivateWithAwareOfType();
            }
        }

        void QuitAllMainPanels()
        {
            foreach (var mainPanel in mainPanels)
            {
                mainPanel.Deactivate();
            }
        }

        /// <summary>
        /// Opens a popup registered by Init under this alias; an unknown alias only logs an error.
        /// No history is pushed, and Back closes popups before anything else.
        /// </summary>
        public void OpenPopup(string alias, bool instant = false)
        {
            if (popupsAliases.ContainsKey(alias))
            {
                popupsAliases[alias].Activate(instant);
            }
            else
            {
                Debug.LogError("popup with alias not founded");
            }
        }

        /// <summary>
        /// Multi-panel form of OpenPanel: builds a quit step (active reacting siblings of each
        /// target, then panelsToQuit) and an activate step, optionally pushes them as one entry,
        /// then runs quit before activate. Here the sibling search is skipped entirely when
        /// closeNeighbours is false, and every transition passes forceImedietly.
        /// </summary>
        public void OpenPanels(List<Panel> panels, List<Panel> panelsToQuit, bool closeNeighbours = true, bool pushBack = true)
        {
            Action quitAction = null;
            Action activateAction = null;            
            // A null or empty list counts as not given; with neither given nothing is pushed or
            // run.
            bool isPanelsToOpenSet = panels != null && panels.Count > 0;
            bool isPanelsToClose = panelsToQuit != null && panelsToQuit.Count > 0;

            if (isPanelsToOpenSet && closeNeighbours)
            {

                // Collected once, at call time; the quit step closes exactly these panels,
                // including when Back replays it later after their state has changed.
                List<Panel> neighborhoodsToDeactivate = new List<Panel>();

                // Find neighborhoods
                foreach (var panel in panels)
                {
                    // Siblings are the other children of the target's parent; only those with
                    // reactToNeighborhood set that are currently activated are collected.
                    var root = panel.transform.parent;
                    for (int i = 0; i < root.childCount; i++)
                    {
                        var child = root.GetChild(i).GetComponent<Panel>();
                        if (child != null && child.reactToNeighborhood && child.IsActivated)
                        {
                            neighborhoodsToDeactivate.Add(child);
                        }
                    }

                    neighborhoodsToDeactivate.Remove(panel); // take out this Panel
                    var parent = root.GetComponent<Panel>();
                    if (parent != null) neighborhoodsToDeactivate.Remove(parent);

                }

                // += on a null Action creates the delegate, so a step that is never added stays
                // null and is skipped below.
                quitAction += () =>
                {
                    foreach (var p in neighborhoodsToDeactivate)
                    {
                        p.Deactivate(forceImedietly);
                    }
                };
            }

            if (isPanelsToClose)
            {
                quitAction += () =>
                {
                    foreach (var p in panelsToQuit)
                    {
                        p.Deactivate(forceImedietly);
                    }
                };
            }

            if (isPanelsToOpenSet)
            {
                activateAction += () =>
                {
                    foreach (Panel panel in panels)
                    {
                        panel.Activate(forceImedietly);
                    }
                };
            }
            
            if (quitAction !=null || activateAction !=null)
            {
                if (pushBack)
                {
                    var panelBackAction = new BackAction { quitPanelsAction = quitAction, activatePanelsAction = activateAction};
                    if (isPanelsToOpenSet)
                    foreach (var p in panels)
                    {
                        // The opened panels form the entry's deactivation stack, so when Back
                        // leaves this entry it closes them before replaying the previous one.
                        panelBackAction.panelsToDeactivate.Push(p);
                    }

                    backActions.Push(panelBackAction);
                }
            }

            // Quit runs before activate so a target that is also a sibling or in panelsToQuit ends
            // up open.
            if (quitAction !=null) quitAction();
            if (activateAction != null) activateAction();
        }

        /// <summary>
        /// Opens one panel: gathers activated siblings under the same parent that have
        /// reactToNeighborhood set, closes them when closeNeighbours is true along with
        /// m_panelToQuit, then activates the panel. With pushBack the two steps become a history
        /// entry whose deactivation stack holds the panel.
        /// </summary>
        public void OpenPanel(Panel panel, Panel m_panelToQuit, bool closeNeighbours = true, bool pushBack = true)
        {
            var root = panel.transform.parent;
            List<Panel> neighborhoodsToDeactivate = new List<Panel>();

            for (int i = 0; i < root.childCount; i++)
            {
                var child = root.GetChild(i).GetComponent<Panel>();
                if (child != null && child.reactToNeighborhood && child.IsActivated)
                {
                    neighborhoodsToDeactivate.Add(child);
                }
            }

            neighborhoodsToDeactivate.Remove(panel); // take out this Panel
            var parent = root.GetComponent<Panel>();
            if (parent != null) neighborhoodsToDeactivate.Remove(parent);

            // closeNeighbours is checked inside the step, so siblings are gathered either way; the
            // step is stored as is and replays identically from Back.
            Action quitAction = () =>
            {
                if (closeNeighbours)
                {
                    foreach (var p in neighborhoodsToDeactivate)
                    {
                        p.Deactivate();
                    }
                }
                if (m_panelToQuit != null)
                {
                    m_panelToQuit.Deactivate();
                }
            };

            Action activateAction = () =>
            {
                panel.Activate();
            };

            if (pushBack)
            {
                BackAction panelBackAction = new BackAction { quitPanelsAction = quitAction, activatePanelsAction = activateAction };
                panelBackAction.panelsToDeactivate.Push(panel);
                backActions.Push(panelBackAction);
            }

            // Closing first keeps the target open even when it is also m_panelToQuit or a
            // collected sibling.
            quitAction();
            activateAction();
        }
    }
}

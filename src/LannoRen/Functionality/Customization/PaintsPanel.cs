/*
 * Drives the paint customization screen. While active, it links a controller chooser to the
 * player's material traveler. Each controller picked, from that chooser or from a socket row
 * click, is pushed into the material grid, the item chooser, the selection indicator icons and the
 * socket list. Picking in the item chooser sets up the grid's indicator. Activation switches
 * Rewired to square 2D dead zones and 4-way hats; deactivation saves the customization root,
 * removes the handlers and restores radial dead zones with 4-way hats off.
 */
namespace LannoRen.Functionality.Customization
{
    using global::Customization;
    using Rewired;
    using System;
    using UnityEngine;

    public class PaintsPanel : PlayerPanel
    {
        [SerializeField, Header("UI Elements")]
        private ChooseItemPanel m_ControllerChooser;
        [SerializeField]
        private ChooseItemPanel m_ItemChooser;
        [SerializeField]
        private SocketList socketList;
        [SerializeField]
        private MaterialGrid materialGrid;
        [SerializeField]
        private SelectionIndicatorsSpawner m_SelectionIndicatorsSpawner;
        /// <summary>
        /// Set from the player's customization root on every activation. The socket click closure
        /// reads it only when called, so socket clicks reach a traveler only after the first
        /// OnActivate.
        /// </summary>
        private CustomizationTraveler<SelectionController_MaterialItem> traveler;

        protected override void OnAwake()
        {
            base.OnAwake();
            if (this.socketList != null)
            {
                // Socket rows call this with their row index. The traveler selects that entry, and
                // the result goes through the same path as a chooser selection.
                this.socketList.externSelectByID = delegate (int id) {
                    object item = this.traveler.Select(id);
                    this.OnControllerSelect(item);
                };
            }
        }

        protected override void OnDeactivate(bool instant = true)
        {
            base.OnDeactivate(instant);
            if (player.customizationRoot != null)
            {
                player.customizationRoot.Save();
            }
            this.m_ControllerChooser.onSelect -= new Action<object>(this.OnControllerSelect);
            this.m_ItemChooser.onSelect -= new Action<object>(this.materialGrid.SetupIndicator);
            PlayersControllerProxy.OnPlayerRemoved -= new Action<int>(this.ResetPaintsPanel);
            ReInput.configuration.defaultJoystickAxis2DDeadZoneType = DeadZone2DType.Radial;
            ReInput.configuration.force4WayHats = false;
        }

        protected override void OnActivate(bool instant = true)
        {
            base.OnActivate(instant);
            this.traveler = this.player.customizationRoot.materialSelectionControllerTraveler;
            this.m_ControllerChooser.moveController = this.traveler;
            this.m_ControllerChooser.onSelect += new Action<object>(this.OnControllerSelect);
            this.m_ItemChooser.onSelect += new Action<object>(this.materialGrid.SetupIndicator);
            PlayersControllerProxy.OnPlayerRemoved += new Action<int>(this.ResetPaintsPanel);
            ReInput.configuration.defaultJoystickAxis2DDeadZoneType = DeadZone2DType.Square;
            ReInput.configuration.force4WayHats = true;
        }

        private void ResetPaintsPanel(int id)
        {
            // This acts only when the profile is empty. It makes every indicator's visible test
            // return false, which SelectionIndicator eases toward half alpha and half scale rather
            // than hiding.
            if (base.player.profile.IsEmpty)
            {
                foreach (SelectionIndicator indicator in this.m_SelectionIndicatorsSpawner.selectionIndicators.Values)
                {
                    indicator.visibleFunction = () => false;
                }
            }
        }

        private void OnControllerSelect(object obj)
        {
            IMove move = obj as IMove;
            if (obj != null)
            {
                SelectionController_MaterialItem item = move as SelectionController_MaterialItem;
                this.materialGrid.SetupController(item);
                // The item chooser now moves within the picked controller, so its selections feed
                // materialGrid.SetupIndicator for that controller.
                this.m_ItemChooser.moveController = move;
                this.m_SelectionIndicatorsSpawner.DeployIcons<SelectionController_MaterialItem>(this.traveler);
                if (this.socketList != null)
                {
                    this.socketList.OnControllerSet(obj, this.traveler);
                }
            }
        }
    }
}

/*
 * Lets players join by pressing a button. Each frame, once Rewired is ready, every unassigned
 * joystick with a button just pressed goes to the first player that holds no joystick. When every
 * player has one, joystick auto-assignment is turned on and the component disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rewired.Demos
{
    [AddComponentMenu("")]
    public class PressAnyButtonToJoinExample_Assigner : MonoBehaviour
    {
        void Update()
        {
            if (!ReInput.isReady)
            {
                return;
            }
            AssignJoysticksToPlayers();
        }

        void AssignJoysticksToPlayers()
        {
            IList<Joystick> joysticks = ReInput.controllers.Joysticks;
            for (int i = 0; i < joysticks.Count; i++)
            {
                Joystick joystick = joysticks[i];
                // Joysticks already owned by a player are skipped, so a press assigns only a free
                // pad.
                if (ReInput.controllers.IsControllerAssigned(joystick.type, joystick.id))
                {
                    continue;
                }
                if (joystick.GetAnyButtonDown())
                {
                    Player player = FindPlayerWithoutJoystick();
                    if (player == null)
                    {
                        // No free player remains, so the rest of this frame's scan and the
                        // completion check are skipped.
                        return;
                    }
                    player.controllers.AddController(joystick, false);
                }
            }

            if (DoAllPlayersHaveJoysticks())
            {
                ReInput.configuration.autoAssignJoysticks = true;
                this.enabled = false;
            }
        }

        Player FindPlayerWithoutJoystick()
        {
            IList<Player> players = ReInput.players.Players;
            for (int i = 0; i < players.Count; i++)
            {
                // Returns the lowest-index player with zero joysticks, or null when every player
                // has one.
                if (players[i].controllers.joystickCount > 0)
                {
                    continue;
                }
                return players[i];
            }
            return null;
        }

        bool DoAllPlayersHaveJoysticks()
        {
            return FindPlayerWithoutJoystick() == null;
        }
    }
}

/*
 * Holds a player's controller layout, keyboard layout, gear and brake swaps, vibration and gearbox
 * choice, persisted as integers in preffsController. The four Observable fields are created in the
 * constructor so Load can assign their Value. Some stored keys differ from the field names; for
 * example, gearbox is saved as "switchGearBox".
 */
using UnityEngine;
using Torvivio.Patterns;

namespace Gameplay
{
    public class SteeringSettings
    {
        private Player player;
        public Observable<int> layout;
        public Observable<int> keyboardLayout;
        public Observable<bool> swtichGearsUpDown;
        public Observable<bool> swtichHandbrakeClutch;
        public bool vibration;
        public bool gearbox;

        public SteeringSettings(Player player)
        {
            this.player = player;
            layout = new Observable<int>();
            keyboardLayout = new Observable<int>();
            swtichGearsUpDown = new Observable<bool>();
            swtichHandbrakeClutch = new Observable<bool>();
        }

        public void Load()
        {
            layout.Value = player.preffsController.Int.Get("steeringLayout", 0);
            keyboardLayout.Value = player.preffsController.Int.Get("keyboardLayout", 0);
            // Vibration defaults to on, because a missing key returns 1, which reads as true.
            // Every flag here treats only an exact 1 as true.
            vibration = player.preffsController.Int.Get("vibration", 1) == 1;
            swtichGearsUpDown.Value = player.preffsController.Int.Get("switchGears", 0) == 1;
            swtichHandbrakeClutch.Value = player.preffsController.Int.Get("switchBrakes", 0) == 1;
            gearbox = player.preffsController.Int.Get("switchGearBox", 0) == 1;
        }

        public void Save()
        {
            // Writes gearbox before the swap flags, unlike Load. Each key is independent, so the
            // order does not matter.
            player.preffsController.Int.Set("steeringLayout", layout.Value);
            player.preffsController.Int.Set("keyboardLayout", keyboardLayout.Value);
            player.preffsController.Int.Set("vibration", vibration?1:0);
            player.preffsController.Int.Set("switchGearBox", gearbox?1:0);
            player.preffsController.Int.Set("switchGears", swtichGearsUpDown.Value ? 1 : 0);
            player.preffsController.Int.Set("switchBrakes", swtichHandbrakeClutch.Value ? 1 : 0);
        }
    }
}

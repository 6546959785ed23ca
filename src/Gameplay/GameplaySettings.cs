/*
 * Holds a player's driving-assist and speed-unit options and persists them as integers in the
 * player's preffsController. Booleans are stored as 1 or 0 and the speed unit as its enum index.
 * Several stored keys differ from the field names, so Load and Save must use the same key for each
 * field.
 */
namespace Gameplay
{
    using Torvivio.Patterns;

    public class GameplaySettings
    {
        private Player player;
        public bool absON;
        public int steering;
        public bool tractionControl;
        public bool stabilityControl;
        public int wheelAngle;
        public enum SpeedLocalization { MPH, KMPH };
        public SpeedLocalization speedLocalization;

        public Observable<int> shifting;

        public GameplaySettings(Player player)
        {
            this.player = player;
            shifting = new Observable<int>();
        }

        public void Load()
        {
            // Casts the stored index to the enum, where 0 is MPH and 1 is KMPH. Any other stored
            // integer becomes an unnamed enum value without an error.
            speedLocalization = (SpeedLocalization)player.preffsController.Int.Get("mph", 0);
            // Only an exact 1 reads as true, so a stored 2 loads as false.
            absON = player.preffsController.Int.Get("absON", 0) == 1;
            steering = player.preffsController.Int.Get("steeringOpt", 0);
            tractionControl = player.preffsController.Int.Get("tsc", 0) == 1;
            stabilityControl = player.preffsController.Int.Get("stabC", 0) == 1;
            shifting.Value = player.preffsController.Int.Get("shifting", 0);
            wheelAngle = player.preffsController.Int.Get("wheelAngle", 360);
        }

        public void Save()
        {
            player.preffsController.Int.Set("mph", (int)speedLocalization);
            player.preffsController.Int.Set("absON", absON ? 1 : 0);
            player.preffsController.Int.Set("steeringOpt", steering);
            player.preffsController.Int.Set("tsc", tractionControl ? 1 : 0);
            player.preffsController.Int.Set("stabC", stabilityControl ? 1 : 0);
            player.preffsController.Int.Set("shifting", shifting.Value);
            player.preffsController.Int.Set("wheelAngle", wheelAngle);
        }
    }
}

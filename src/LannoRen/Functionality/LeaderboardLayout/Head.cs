/*
 * Head holds layout elements and a private column filter. DataFilter is a serializable set of
 * flags that says which leaderboard columns to show.
 */
using UnityEngine.EventSystems;

namespace LannoRen.Functionality.LeaderboardLayout
{
    public class Head : UIBehaviour
    {
        public LayoutElements layoutElements;

        /// <summary>
        /// Enables every column except coinsCollected and coinBonus, which keep their default of
        /// false.
        /// </summary>
        private DataFilter options = new DataFilter()
        {
            position = true,
            avatar = true,
            playerName = true,
            engine = true,
            laps = true,
            time = true,
            score = true,
            starbar = true
        };
    }

    [System.Serializable]
    public struct DataFilter
    {
        public bool position;
        public bool avatar;
        public bool playerName;
        public bool laps;
        public bool time;
        public bool engine;
        public bool score;
        public bool starbar;
        public bool coinsCollected;
        public bool coinBonus;

        /// <summary>
        /// Sets all ten flags to true.
        /// </summary>
        public static DataFilter full = new DataFilter()
        {
            position = true,
            avatar = true,
            playerName = true,
            laps = true,
            time = true,
            engine = true,
            score = true,
            starbar = true,
            coinBonus = true,
            coinsCollected = true
        };
    }
}

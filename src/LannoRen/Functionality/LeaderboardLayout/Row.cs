/*
 * Wraps one leaderboard line: Fill hands the filter and entry to its LayoutElements, and
 * SetupBackground tints the optional background image, which Table uses for alternating and
 * highlighted rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LannoRen.Functionality.LeaderboardLayout
{
    public class Row : UIBehaviour
    {
        public LayoutElements layoutElements;
        public RawImage background;

        public void Fill(DataFilter options, Gameplay.GameplayEntry entry, bool setupLayout = true)
        {
            layoutElements.Fill(options, entry, setupLayout);
        }

        /// <summary>
        /// Uses white at the given alpha, so Table's 0.005 on even rows gives a faint stripe and 0
        /// leaves odd rows clear.
        /// </summary>
        public void SetupBackground(float alpha)
        {
            SetupBackground(new Color(1, 1, 1, alpha));
        }

        public void SetupBackground(Color color)
        {
            if (background != null)
            {
                background.color = color;
            }
        }

        /// <summary>
        /// Fills every column with a fixed sample entry without touching visibility; star 2 shows a
        /// 0.667 bar and the null avatar leaves the sprite unchanged.
        /// </summary>
        public void TestFill(DataFilter options)
        {
            var records = new Gameplay.GameplayEntry
            {
                coinBonus = 100,
                coinsCollected = 1100,
                laps = 1,
                engine = 268,
                star = 2,
                time = 60,
                reputation = 200,
                order = 10,
                score = 1000,
                additionalData = new Gameplay.GameplayEntry.NoneSerializedData
                {
                    avatar = null,
                    isNewHighscore = false,
                    playerName = "Sample Player",
                    position = 10

                }
            };

            Fill(DataFilter.full, records, false);
        }

    }
}

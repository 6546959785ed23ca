/*
 * Row data for a ranking list: identity, place, name and score, plus flags choosing which parts a
 * row shows.
 */
namespace LannoRen.Functionality
{
    public interface IRank
    {
        string ID { get; set; }
        int Place { get; set; }
        string Name { get; set; }
        int Score { get; set; }

        float GetStarsRatio();

        string GetPlace();

        /// <summary>
        /// These six bools are separate, independently settable switches.
        /// </summary>
        bool IsGhost { get; set; }
        bool DisplayIcon { get; set; }
        bool DisaplayTimer { get; set; }
        bool DisaplyStatus { get; set; }
        bool DisplayStars { get; set; }
        bool DisplayPlace { get; set; }
    }
}

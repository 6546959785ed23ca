/*
 * Driving model choice: ARCADE is 0 and PRO is 1.
 */
namespace Gameplay
{
    public enum RideMode
    {
        ARCADE,
        PRO,
    }
}

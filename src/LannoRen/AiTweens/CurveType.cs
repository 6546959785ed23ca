/*
 * Curve shapes named by their start and end values, zero or one.
 */
namespace LannoRen.AiTweens
{
    public enum CurveType
    {
        zeroZero,
        zeroOne,
        oneOne,
        oneZero,
    }
}

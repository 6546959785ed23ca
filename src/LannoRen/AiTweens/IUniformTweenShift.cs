/*
 * Exposes a single read-only float shift value for uniform tweens.
 */
namespace LannoRen.AiTweens
{
    public interface IUniformTweenShift
    {
        float uniformTweenShift { get; }
    }
}

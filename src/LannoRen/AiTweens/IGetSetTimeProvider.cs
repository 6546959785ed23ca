/*
 * Extends IGetTimeProvider so the time provider can also be replaced.
 */
namespace LannoRen.AiTweens
{
    public interface IGetSetTimeProvider : IGetTimeProvider
    {
        new ITimeProvider timeProvider { get; set; }
    }
}

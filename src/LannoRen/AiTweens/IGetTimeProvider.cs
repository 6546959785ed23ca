/*
 * Read-only access to an object's ITimeProvider; IGetSetTimeProvider adds a setter.
 */
namespace LannoRen.AiTweens
{
    public interface IGetTimeProvider
    {
        ITimeProvider timeProvider { get; }
    }
}

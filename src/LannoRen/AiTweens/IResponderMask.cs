/*
 * Lets callers read and replace an object's ResponderMask value.
 */
namespace LannoRen.AiTweens
{
    public interface IResponderMask
    {
        ResponderMask responderMask { get; set; }
    }
}

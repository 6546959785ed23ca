/*
 * Tween clock contract: Play starts it with a PlayOption and a delay, Update advances it, and
 * onTimeChanged holds a callback taking two floats and a PlayDirection.
 */
using System;
namespace LannoRen.AiTweens
{
    public interface ITimeProvider
    {
        float time { get; set; }
        float timeToEnd { get;}
        float duration { get; set; }
        PlayDirection playDirection { get; set; }
        float timeScale { get; set; }
        void Play(PlayOption playOption, float delay, bool immediateUpdate = true);
        Action<float, float, PlayDirection> onTimeChanged { get; set; }
        void Update();
    } 
}

/*
 * Names the dolly a tweening dolly chains to, and how much slower that leg runs.
 */
namespace CameraFlowSystem
{
    using System;

    [Serializable]
    public class CameraDollyTweenerProperties
    {
        public CameraDolly tweenEnd;
        public float timeLength = 5f;
    }
}

/*
 * Serializable engine sound settings: two floats and an RPM range.
 */
using System;

namespace Customization.Car
{
    [Serializable]
    public struct CarEngineSoundProperties
    {
        public float filter;
        public float pich;
        public int minRPM;
        public int maxRPM;
    }
}

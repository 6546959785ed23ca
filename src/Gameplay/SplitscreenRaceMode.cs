/*
 * Flag bits for split-screen race types: Tandem 1 and Race 2.
 */
using System;

namespace Gameplay
{
    [Flags]
    public enum SplitScreenRaceMode
    {
        Tandem = 1 << 0,
        Race = 1 << 1 
    }
}

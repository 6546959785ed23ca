/*
 * Bit flags for anchor roles; values combine with |, and no member is zero.
 */
using System;

namespace Customization
{
    [Flags]
    public enum AnchorType
    {
        SpawningRoot = 1 << 0,
        ItemSelection = 1 << 1,
        PaintSelection = 1 << 2,
    }
}

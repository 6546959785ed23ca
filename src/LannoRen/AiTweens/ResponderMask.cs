/*
 * Wraps an int bit mask with a flag and converts between masks and 1-based layer numbers.
 * Intersection tests for shared bits, toLayer and toMask convert in both directions for the low
 * eight bits, and color picks a display colour from the mask's layer. Implicit conversions let the
 * struct and a plain int be used in place of each other.
 */
using UnityEngine;
using System;

namespace LannoRen.AiTweens
{

    [Serializable]
    public struct ResponderMask
    {
        public bool isMask;

        [SerializeField]
        int _bitMask;

        public ResponderMask(int bitmask, bool isMask = false)
        {
            this._bitMask = bitmask;
            this.isMask = isMask;
        }

        public int bitMask
        {
            get
            {
                return _bitMask;
            }
            set
            {
                _bitMask = value;
            }
        }

        public bool Intersection(ResponderMask other)
        {
            // Example: 6 & 4 = 4, so the masks intersect; masks with no common bits give 0.
            return (_bitMask & other._bitMask) > 0;
        }

        static public int toLayer(int bitmask)
        {
            // The lowest set bit among the first eight wins. Example: mask 12 (bits 4 and 8) gives
            // layer 3. A mask with none of these bits gives 0.
            if ((bitmask & 1) > 0)
                return 1;
            if ((bitmask & 2) > 0)
                return 2;
            if ((bitmask & 4) > 0)
                return 3;
            if ((bitmask & 8) > 0)
                return 4;
            if ((bitmask & 16) > 0)
                return 5;
            if ((bitmask & 32) > 0)
                return 6;
            if ((bitmask & 64) > 0)
                return 7;
            if ((bitmask & 128) > 0)
                return 8;
            return 0;
        }

        static public int toMask(int layer)
        {
            // Parsed as (1 << layer) >> 1: layer 3 gives 8 >> 1 = 4 and layer 1 gives 1, matching
            // toLayer for layers 1 to 8; layer 0 gives 0.
            return 1 << layer >> 1;
        }

        public Color color
        {
            get
            {
                int layer = toLayer(_bitMask);

                switch (layer)
                {
                    // Layer 0, meaning no low bit is set, is shown in red.
                    case 0:
                        return Color.red;
                    case 1:
                        return Color.white;
                    case 2:
                        return AiColors.flushOrange;
                    case 3:
                        return AiColors.java;
                    case 4:
                        return AiColors.lochmara;
                    case 5:
                        return Color.magenta;
                    case 6:
                        return Color.cyan;
                    case 7:
                        return Color.green;
                    case 8:
                        return Color.yellow;
                }
                return Color.white;
            }
        }


        public static implicit operator ResponderMask(int i)
        {
            return new ResponderMask(i, false);
        }

        public static implicit operator int(ResponderMask responderMask)
        {
            return responderMask._bitMask;
        }
    }




}

/*
 * Formats a byte count with binary (Ki, Mi…) or SI (k, M…) prefixes. Counts below one unit print
 * as "N B". Larger counts print as a two-decimal number and a prefix, with no trailing B.
 */
using System.Linq;
using UnityEngine;

public class TorvivioConverter : MonoBehaviour  
{
    public static string HumanReadableByteCount(long bytes, bool si)
    {
        // Get actual base value
        int unit = si ? 1000 : 1024;
        if (bytes < unit)
        {
            return bytes + " B";
        }

        // Take the log
        int exp = (int)(System.Math.Log(bytes) / System.Math.Log(unit));
        string unitsString = (si ? "kMGTPE" : "KMGTPE");
        string pre = unitsString.ElementAt(exp - 1) + (si ? "" : "i");
        return string.Format("{0:N2} {1}", bytes / System.Math.Pow(unit, exp), pre);
    }
}

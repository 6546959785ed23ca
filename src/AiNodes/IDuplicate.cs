/*
 * Duplicate returns the copy typed as object, so callers must cast it.
 */
using UnityEngine;

namespace AiNodes
{
    public interface IDuplicate
    {
        object Duplicate();
    }
}

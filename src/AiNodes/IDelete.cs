/*
 * Contract for objects that can be removed with a single Delete call.
 */
using UnityEngine;

namespace AiNodes
{
    public interface IDelete
    {
        void Delete();
    }
}

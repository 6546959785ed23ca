/*
 * Contract for objects that can take focus through a Focus call.
 */
using UnityEngine;

namespace AiNodes
{
    public interface IFocus
    {
        void Focus();
    }
}

/*
 * Contract for objects that can be disconnected through one Disconnect call.
 */
using UnityEngine;

namespace AiNodes
{
    public interface IDisconnect
    {
        void Disconnect();
    } 
}

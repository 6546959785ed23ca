/*
 * Serializable node record holding a 2D local position, a collapsed flag and an instance ID that
 * defaults to -1.
 */
using UnityEngine;

namespace AiNodes
{
    [System.Serializable]
    public class Node
    {
        public Vector2 localPosition = Vector2.zero;
        public bool collapsed = false;
        public int instanceID = -1;
    }
}

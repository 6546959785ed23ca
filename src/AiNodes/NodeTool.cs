/*
 * Tools for editing node links: link, unlink, disconnect all, delete and duplicate.
 */
using UnityEngine;

namespace AiNodes
{
    public enum NodeTool
    {
        LINK,
        UNLINK,
        DISCONNECT_ALL,
        DELETE,
        DUPLICATE,
    }
}

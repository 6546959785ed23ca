/*
 * Contract for registering Anchor3d objects; RegistrAnchor reports success as a bool, and anchors
 * lists them.
 */
using System.Collections.Generic;

namespace Customization
{
    public interface IAnchors
    {
        bool RegistrAnchor(Anchor3d anchor);

        void UnregistrAnchor(Anchor3d anchor);

        List<Anchor3d> anchors { get; }
    }
}

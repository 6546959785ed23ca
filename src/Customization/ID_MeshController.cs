/*
 * ID subtype for mesh controllers; the empty constructor gets a random code from ID.
 */
using System;


namespace Customization
{
    [Serializable]
    public class ID_MeshController : ID
    {
        public ID_MeshController() : base()
        {

        }

        public ID_MeshController(string value) : base(value)
        {

        }
    }
}

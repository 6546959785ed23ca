/*
 * ID subtype for selection controllers; the string constructor keeps the value, the empty one
 * generates a code.
 */
using System;


namespace Customization
{
    [Serializable]
    public class ID_SelectionController : ID
    {
        public ID_SelectionController() : base()
        {

        }

        public ID_SelectionController(string value) : base(value)
        {

        }
    }
}

/*
 * ID subtype for items; constructors forward to ID, which stores or generates the value.
 */
using System;


namespace Customization
{
    [Serializable]
    public class ID_Item : ID
    {

        public ID_Item() : base()
        {

        }

        public ID_Item(string value) : base(value)
        {

        }
    }
}

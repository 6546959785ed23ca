/*
 * ID subtype for collections; both constructors just forward to ID.
 */
using System;


namespace Customization
{
    [Serializable]
    public class ID_Collection : ID
    {
        public ID_Collection() : base()
        {

        }

        public ID_Collection(string value) : base(value)
        {

        }
    }
}

/*
 * A collection type specialised for MonoItem entries.
 */
using UnityEngine;

namespace Customization
{
    public class MonoItemCollection : Collection<MonoItem>
    {

    }
}

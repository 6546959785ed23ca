/*
 * A material item collection that also carries a template material.
 */
using UnityEngine;

namespace Customization
{
    public class MaterialCollection : Collection<MaterialItem>
    {
        public Material materialTemplate;
    }
}

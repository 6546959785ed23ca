/*
 * Material selection controller that also tracks which MeshTextureBinding components are
 * subscribed to it, and flattens the items of all its collections into one list in collection
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Customization
{
    [Serializable]
    public class SelectionController_MaterialItem : SelectionController<MaterialItem, MaterialCollection>
    {
        /// <summary>
        /// NonSerialized, so it starts empty and is filled and emptied by bindings as they bind and
        /// unbind; nothingToShow is true while it is empty.
        /// </summary>
        [NonSerialized] public List<MeshTextureBinding> meshTextureBindings = new List<MeshTextureBinding>();
        public bool nothingToShow { get { return meshTextureBindings.Count == 0; } }

        public List<MaterialItem> GetMaterials()
        {
            List<MaterialItem> list = new List<MaterialItem>();
            foreach (var item in collections)
            {
                list.AddRange(item.items);
            }
            return list;
        }
    }
}

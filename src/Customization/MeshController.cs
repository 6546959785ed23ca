/*
 * Groups MeshTextureBinding components under one ID and paint alias, and pushes one material to
 * all of them. That material is the override when one is set, otherwise the default. BindMaterial
 * assigns it to each non-null binding and clears the override on bindings that were bound last
 * time but have since left the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Customization
{
    /// <summary>
    /// Its more like struct class to generalize multiple MeshTextureBindings
    /// </summary>
    [Serializable]
    public class MeshController
    {
        public ID_MeshController MyID = new ID_MeshController();

        public string paintAlias = "main";

        public List<MeshTextureBinding> meshes = new List<MeshTextureBinding>();
        /// <summary>
        /// Holds the previous bind set during BindMaterial; by the end it holds only the bindings
        /// that dropped out.
        /// </summary>
        private List<MeshTextureBinding> differention = new List<MeshTextureBinding>();
        /// <summary>
        /// Bindings that received the material on the last BindMaterial call. It is private without
        /// SerializeField, so Unity does not save it and it starts empty after load.
        /// </summary>
        private List<MeshTextureBinding> binds = new List<MeshTextureBinding>();

        private Material m_overridedMaterial;
        public Material m_defaultMaterial;




        public Material overridedMaterial
        {
            get
            {
                return m_overridedMaterial;
            }
            set
            {
                m_overridedMaterial = value;
            }
        }



        public Material material
        {
            get
            {
                return overridedMaterial == null ? m_defaultMaterial : overridedMaterial;
            }
        }

        public void BindMaterial()
        {
            differention.Clear();
            differention.AddRange(binds);
            binds.Clear();

            foreach (var item in meshes)
            {
                if (item != null)
                {
                    item.overridedMaterial = this.material;
                    // Skips a binding listed twice so it is only recorded once.
                    if (!binds.Contains(item))
                    {
                        binds.Add(item);
                    }
                }
            }
            foreach (var item in binds)
            {
                differention.Remove(item);
            }
            // Example: previous binds {A,B} and meshes now {B,C}. B and C get the material, and A
            // has its override reset to null.
            foreach (var item in differention)
            {
                item.overridedMaterial = null;
            }

        }
    }
}

/*
 * Declares a tire asset that pairs an ItemCore with a TireSource, plus a typed collection and a
 * serializable selection controller for it. Copy stores this asset in a static clipboard shared by
 * all TireItem instances.
 */
using System;
using UnityEngine;

namespace Customization.Car
{
    public class TireItemCollection : Collection<TireItem>
    {

    }

    [Serializable]
    public class SelectionController_TireItem : SelectionController<TireItem, TireItemCollection>
    {

    }



    public class TireItem : ScriptableObject, IItemCore, ICopyPaste
    {
        /// <summary>
        /// Holds a reference to the copied asset itself, not a duplicate of its data.
        /// </summary>
        static TireItem clippboard;

        [SerializeField]
        ItemCore m_itemCore = new ItemCore();

        [HideInInspector]
        public TireSource tireSource = new TireSource();

        public ItemCore itemCore
        {
            get
            {
                return m_itemCore;
            }
        }


        public void Copy()
        {
            clippboard = this;
        }

        public void Paste(object source)
        {
            if (clippboard != null)
            {

            }
        }

    }
}

/*
 * Keeps an ordered list of items in a ScriptableObject asset and answers two queries over it.
 * MapItem does a linear search by item ID and returns the index and the item. names is a lazily
 * built array of display names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;



namespace Customization
{
    public class Collection<T> : ScriptableObject, IMapItem
        where T : UnityEngine.Object, IItemCore
    {
        /// <summary>
        /// Cache for names, built on the first read. Nothing in this class resets it when items
        /// changes. It is NonSerialized, so it starts null after load.
        /// </summary>
        [NonSerialized] protected string[] m_names = null;
        public List<T> items = new List<T>();

        /// <summary>
        /// Find Map an item using ITemID;
        /// </summary>
        /// <returns>mapping info of the found item, position -1 if none</returns>
        public MapingInfo MapItem(ID_Item id)
        {
            MapingInfo info = new MapingInfo
            {
                position = -1,
                item = null
            };
            IItemCore item = null;
            // Returns on the first match, so with duplicate IDs the lowest index wins. An empty
            // list or no match gives position -1 and a null item.
            for (int i = 0; i < items.Count; i++)
            {
                item = items[i] as IItemCore;

                if (item != null)
                
                    if (item.itemCore.MyID == id)
                    {
                        info.position = i;
                        info.item = item;
                        return info;
                    }
                
            }
            return info;
        }

        public string[] names
        {
            get
            {
                if (m_names == null)
                {
                    List<string> list = new List<string>();

                    // Slot 0 is a "..." placeholder, so names[k+1] lines up with items[k] only
                    // while no item is null, because null entries are skipped.
                    list.Add("...");
                    foreach (var item in items)
                    {
                        if (item != null)
                        {
                            list.Add(item.itemCore.itemName.termName);
                        }
                    }
                    m_names = list.ToArray();
                }
                return m_names;
            }
        }
    }
}

/*
 * Lets the user pick one item from several collections, treating them as one numbered list.
 * currentTravelId is an index into that list, and the currentTemplateItem getter walks the
 * collections to find the item at that index. The result is cached until a selection call clears
 * it. Select(ID_Item), Select(SelectionTravel), Load and Save all move or store that index, and
 * preferences keep the chosen item's ID under a key built from MyID. Anchors whose alias matches
 * are registered and are told about a selection only when enableOnSelectedCallbacks is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

namespace Customization
{
    /// <summary>
    /// This component manage item sellection.
    /// </summary>
    public class SelectionController<Collectable, Collection> : IMove, IAnchors, ISelectionController
        where Collectable : UnityEngine.Object, IItemCore
        where Collection : Customization.Collection<Collectable>
    {



        /// <summary>
        /// Controls all selection notifications. While false, OnSelected runs no anchor hooks or
        /// delegates, and Select and RegistrAnchor skip calling it.
        /// </summary>
        [System.NonSerialized]
        public bool enableOnSelectedCallbacks = false;

        /// <summary>
        /// Determines whether this instance has deployed serialization delay. When serialization is delayed you can, for example remove all items from collection. It is dirty operation and usefull only on working in Object Inspector.
        /// </summary>
        [NonSerialized]
        protected bool serializationDelay;

        /// <summary>
        /// -1 means no ID has been drawn yet. Not being serialized, it resets on each load.
        /// </summary>
        [NonSerialized]
        int _InstanceID = -1;

        public int InstanceID
        {
            // Draws a random non-negative ID on first read and keeps it. A draw of -1 is
            // impossible, so the sentinel is never hit by accident.
            get
            {
                if (_InstanceID == -1) { _InstanceID = UnityEngine.Random.Range(0, int.MaxValue); }
                return _InstanceID;
            }
        }

        [NonSerialized]
        public ID_Item ID_item;
        [SerializeField]
        public ID_Item ID_DefaultItem;

        public string alias = "null";

        [SerializeField]
        public ID_SelectionController MyID = new ID_SelectionController();

        public List<Collection> collections = new List<Collection>();

        public string GetAlias() { return alias; }


        /// <summary>
        /// Число выбраного итема
        /// </summary>
        public int currentTravelId = 0;

        public ID_Item ID_Current { get { return currentTemplateItem.itemCore.MyID; } }

        public Action onSelectedPoor;  //Функция обратного вызова если итем выбран
        public Func<string, Collectable, bool> onSelected;  //Функция обратного вызова если итем выбран

        /// <summary>
        /// Clears the cached item first, so the currentTemplateItem read passed to onSelected is
        /// recomputed from currentTravelId. The order is each registered anchor's hook, then
        /// onSelected with the alias, then onSelectedPoor.
        /// </summary>
        public virtual void OnSelected()
        {
            ReleaseSerializationDelay();

            cache_currentTemplateItem = default(Collectable); //cache reset

            if (enableOnSelectedCallbacks)
            {

                foreach (var item in m_anchors)
                {
                    OnSelected(item);
                }



                if (onSelected != null) { onSelected(alias, currentTemplateItem); }
                if (onSelectedPoor != null) { onSelectedPoor(); }
            }

        }

        protected virtual void OnSelected(Anchor3d anchor)
        {

        }

        /// <summary>
        /// Количество итемов
        /// </summary>
        public int Count
        {
            // Removes null collections from the list as a side effect, so a read can shrink
            // collections.
            get
            {
                int retavl = 0;

                collections.RemoveAll(x => x == null);

                foreach (var item in collections)
                {
                    retavl += item.items.Count;
                }

                return retavl;
            }
        }

        /// <summary>
        /// Наименование итема
        /// </summary>
        public string currentName
        {
            // Reads only the cache and never triggers the lookup, so it returns "none" after a
            // cache reset until currentTemplateItem has been read again.
            get
            {
                if (cache_currentTemplateItem != null)
                {
                    return cache_currentTemplateItem.itemCore.itemName.termName;
                }
                else
                {
                    return "none";
                }
            }
        }

        public PreffsController currentPreffsController;
        Collectable cache_currentTemplateItem;
        public Collectable currentTemplateItem
        {
            private set
            {

                cache_currentTemplateItem = value;

            }

            // Treats the collections as one list joined end to end. With collections of 3 and 5
            // items and currentTravelId 4, the first check fails (4 < 3 is false), localTravel
            // becomes 1, and items[1] of the second collection is returned. Returns null, leaving
            // the cache empty, when the index is past the end.
            get
            {
                if (cache_currentTemplateItem == null)
                {

                    int localTravel = currentTravelId;

                    foreach (var it in collections)
                    {
                        if (localTravel < it.items.Count)
                        {
                            cache_currentTemplateItem = it.items[localTravel];

                            // Tells a MonoItem which MonoItemCollection it was found in. This is
                            // done only on this lookup path.
                            if (
                              cache_currentTemplateItem is MonoItem &&
                              it is MonoItemCollection
                            )
                            {
                                (cache_currentTemplateItem as MonoItem).selectLastCollection = it as MonoItemCollection;
                            }


                            return cache_currentTemplateItem;
                        }
                        else
                        {
                            localTravel -= it.items.Count;
                        }
                    }

                    return null;

                }
                else
                {
                    return cache_currentTemplateItem;

                }


            }

        }


        static System.Predicate<Collection> iu;




        /// <summary>
        /// Falls back to the first item of the first collection, so with no collections or an empty
        /// first one the indexing fails.
        /// </summary>
        public Collectable GetDefault()
        {

            int pos = 0;
            Collectable dd = Get(ID_DefaultItem, out pos);

            if (dd != null) { return dd; }
            return collections[0].items[0];

        }

        /// <summary>
        /// Position adds up the sizes of the collections searched before the match, plus the
        /// position MapItem reports inside the matching one. This gives the same flat index the
        /// currentTemplateItem getter uses. When nothing matches it returns null and position is
        /// -1.
        /// </summary>
        public Collectable Get(ID_Item id, out int position)
        {
            position = 0;

            foreach (var it in collections)
            {
                MapingInfo mm = it.MapItem(id);

                if (mm.item != null)
                {
                    position = position + mm.position;

                    return mm.item as Collectable;
                }
                else
                {
                    position = position + it.items.Count;
                }

            }

            position = -1;
            return null;
        }



        /// <summary>
        /// Returns false and leaves the selection unchanged when the ID is in no collection.
        /// </summary>
        public bool Select(ID_Item id)
        {

            int position;
            Collectable it = Get(id, out position);

            if (position != -1)
            {

                // OnSelected clears this cached value again when callbacks are enabled, and the
                // item is then found again through currentTravelId.
                currentTemplateItem = it;
                currentTravelId = position;


                if (enableOnSelectedCallbacks)
                {
                    OnSelected();
                }


                return true;
            }

            return false;
        }


        /// <summary>
        /// Previous and Next step the index by one, and Fit wraps it around. Default jumps to
        /// ID_DefaultItem's position, or to 0 if that item is missing. Returns the newly selected
        /// item, or null when there are no items.
        /// </summary>
        public virtual object Select(SelectionTravel selectionTravel)
        {



            if (selectionTravel == SelectionTravel.Previous)
            {
                --currentTravelId;
            }

            if (selectionTravel == SelectionTravel.Next)
            {
                ++currentTravelId;
            }

            if (selectionTravel == SelectionTravel.Default)
            {
                int position;
                Collectable dd = Get(ID_DefaultItem, out position);

                if (dd == null)
                {
                    currentTravelId = 0;
                }
                else
                {
                    currentTravelId = position;
                }

            }

            // Fit turns the index to -1 when there are no items. The getter then finds nothing and
            // returns null.
            currentTravelId = Fit(currentTravelId);
            cache_currentTemplateItem = default(Collectable); //cache reset


            if (enableOnSelectedCallbacks)
            {
                OnSelected();
            }


            return currentTemplateItem;
        }


        /// <summary>
        /// Wraps any index into 0..count-1. With 8 items, -1 becomes 7 and 9 becomes 1.
        /// </summary>
        private int Fit(int id)
        {
            int count = Count;

            if (count == 0) { return -1; }

            while (id < 0)
            {
                id += count;
            }

            id = id % count;

            return id;
        }



        public void AutoLoad()
        {
            if (currentPreffsController != null) { Load(currentPreffsController); }
        }

        /// <summary>
        /// Loading.
        /// 
        /// </summary>
        public void Load(PreffsController preffsController)
        {

            // Without a preferences controller it just selects the default, and the stored
            // controller is left as it was.
            if (preffsController == null) { Select(SelectionTravel.Default); return; }
            currentPreffsController = preffsController;

            bool succed = false;
            // "default" is both the fallback value and the marker for "no stored choice". A saved
            // ID that no longer matches any item also falls through to the default selection.
            string id = preffsController.String.Get("Ctr_" + MyID.ToString() + "_Selected", "default");

            if (id != "default")
            {
                succed = Select(new ID_Item(id));

            }


            if (!succed)
            {
                Select(SelectionTravel.Default);
            }
        }

        /// <summary>
        /// Save optimized.
        /// </summary>
        public void Save(PreffsController preffsController)
        {
            currentPreffsController = preffsController;

            // Writes nothing when there is no current item, so a previously saved choice stays in
            // place.
            if (currentTemplateItem != null) { preffsController.String.Set("Ctr_" + MyID.ToString() + "_Selected", currentTemplateItem.itemCore.MyID.ToString()); }
        }

        /// <summary>
        /// Deploies the serialization delay.
        /// 
        /// When serialization is delayed you can, for example remove all items from collection.
        /// It is dirty operation and usefull only on working in Object Inspector.
        /// </summary>
        public void DeploySerializationDelay()
        {
            serializationDelay = true;
        }

        public void ReleaseSerializationDelay()
        {
            serializationDelay = false;
        }




        /// <summary>
        /// Filled only through RegistrAnchor and not serialized, so anchors must register again
        /// after a reload.
        /// </summary>
        [NonSerialized]
        protected List<Anchor3d> m_anchors = new List<Anchor3d>();

        public List<Anchor3d> anchors { get { return m_anchors; } }

        public void ClearAnchorsReferences()
        {
            m_anchors.Clear();
        }

        /// <summary>
        /// Registrs the anchor.
        /// </summary>
        public bool RegistrAnchor(Anchor3d anchor)
        {
            bool retavl = false;

            if (anchor != null)
            {
                if (anchor.alias == alias)
                {
                    if (m_anchors.Contains(anchor) == false)
                    {
                        m_anchors.Add(anchor);
                        retavl = true;
                    }
                    if (enableOnSelectedCallbacks)
                    {
                        OnSelected(anchor);
                    }
                }
            }
            return retavl;
        }

        public void UnregistrAnchor(Anchor3d anchor)
        {
            m_anchors.Remove(anchor);
        }

        public int NumberOfActiveAnchors { get { return m_anchors.Count; } }
    }
}

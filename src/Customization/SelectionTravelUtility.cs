/*
 * Extension method that turns a travel direction into a new index within a collection.
 */
using System;
using System.Collections;

namespace Customization
{
    using UnityEngine;
    public static class SelectionTravelUtility
    {
        public static int TravelIndex(this SelectionTravel me, int index, ICollection collection)
        {
            if (collection == null)
            {
                // A null collection always yields 0, whatever the direction.
                return 0;
            }
            switch (me)
            {
                case SelectionTravel.Previous:
                    index--;
                    break;
                case SelectionTravel.Next:
                    index++;
                    break;
                case SelectionTravel.Default:
                    index = 0;
                    break;
                // Random and LastSetuped leave the index as it is here, so only the FitInTab step
                // below changes it.
                case SelectionTravel.Random:
                    break;
                case SelectionTravel.LastSetuped:
                    break;
                default:
                    break;
            }
            // Every case's result passes through FitInTab with the collection before it is
            // returned; for example, Next from index 2 hands 3 to FitInTab.
            index = index.FitInTab(collection);
            return index;
        }

    }
}

/*
 * Serializable holder for an item's description text.
 */
using System;
using UnityEngine;

namespace Customization
{
    [Serializable]
    public class ItemDescription
    {
        public string description;
    }
}

/*
 * Serializable holder for an item's name term.
 */
using UnityEngine;
using System;

namespace Customization
{
    [Serializable]
    public class ItemName
    {
        public string termName;
    }
}

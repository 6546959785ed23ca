/*
 * Item view that receives its data object through SetDataContext.
 */
using UnityEngine;

namespace SRF.UI.Layout
{
    public interface IVirtualView
    {
        void SetDataContext(object data);
    }
}

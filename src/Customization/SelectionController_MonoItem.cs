/*
 * Selection controller for MonoItem choices. On anchor selection it connects the current item and
 * preferences controller to that anchor, unless serialization is pending, nothing is chosen, or
 * callbacks are off.
 */
using System;
using UnityEngine;

namespace Customization
{
    [Serializable]
    public class SelectionController_MonoItem : SelectionController<MonoItem, MonoItemCollection>
    {
        protected override void OnSelected(Anchor3d anchor)
        {
            if (serializationDelay || currentTemplateItem == null)
            {
    
                return;
            }
            if (enableOnSelectedCallbacks)
            {
                anchor.Connect(currentTemplateItem, currentPreffsController);
            }
        }
    }
}

/*
 * Runs in both edit and play mode, and resolves a "color" field or property on targetComponent
 * through AiUtilities.AutoFieldPropertyInfo. The lookup is cached, created again on first access
 * if it is missing, and rebuilt on enable and when the inspector changes values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.AiTweens
{
    [ExecuteInEditMode]
    public class TweenResponder : MonoBehaviour
    {
        public ColorTween colorTween;
        public Component targetComponent;
        AiUtilities.AutoFieldPropertyInfo<Color> m_colorInfo;
      
        AiUtilities.AutoFieldPropertyInfo<Color> colorInfo { get 
            {
                if(m_colorInfo == null)
                    RuntimeCollectProperties();
                return m_colorInfo;
            }
        }
        
        void RuntimeCollectProperties()
        {

            // targetComponent is passed by ref, so building the lookup may replace the assigned
            // component.
            m_colorInfo = new AiUtilities.AutoFieldPropertyInfo<Color>("color", gameObject, ref targetComponent);
        }

        void OnEnable()
        {
            RuntimeCollectProperties();
        }


        void OnValidate()
        {
            // Inspector changes on an inactive object do not rebuild the lookup.
            if (gameObject.activeInHierarchy)
            {
                RuntimeCollectProperties();
                SetDirty();
            }
        }
      
        public void SetDirty()
        {
        }
      
    }
}

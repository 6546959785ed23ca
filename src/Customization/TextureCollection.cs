/*
 * Stores named texture slots in a ScriptableObject, together with a list of keys that Map accepts.
 * A slot's test texture overrides its final texture only through the texture property.
 */
namespace Customization
{

    using System;
    using System.Collections.Generic;
    using UnityEngine;


    public class TextureKeyAttribute : PropertyAttribute
    {

    }

    public class TextureCollection : ScriptableObject
    {


        public List<string> keys = new List<string>();
        public SlotsGroup defaultSlotsGroup = new SlotsGroup();



        [Serializable]
        public class TextureSlot
        {
            public string key;

            public Texture2D finalTexture;
            [NonSerialized]
            public Texture2D testTexture;


            /// <summary>
            /// testTexture is not serialized, so the override disappears on reload and finalTexture
            /// is used again.
            /// </summary>
            public Texture2D texture
            {
                get
                {
                    if (testTexture == null)
                    {
                        return finalTexture;
                    }
                    else
                    {
                        return testTexture;
                    }
                }
            }

        }

        [Serializable]
        public class SlotsGroup
        {
            public List<TextureSlot> textures = new List<TextureSlot>();
        }

        /// <summary>
        /// Returns finalTexture and ignores any test override. An unknown key returns null. Any key
        /// listed in keys must also have a slot in defaultSlotsGroup, because the result of Find is
        /// dereferenced directly.
        /// </summary>
        public Texture Map(string key)
        {

            if (keys.Contains(key))
            {
                return defaultSlotsGroup.textures.Find(x => x.key == key).finalTexture;
            }
            else
            {
                return null;
            }
        }


    }
}

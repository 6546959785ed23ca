/*
 * Component that decides which material and which albedo and AO textures a MeshRenderer shows, in
 * the editor and at runtime. The material comes from an override, then a per-object default, then
 * one shared fallback; with useCollection the override is picked from a MaterialCollection by ID.
 * Textures come from a TextureCollection looked up by key, with the direct texture fields as
 * fallback. On Start and on later enables it subscribes to matching material selection controllers
 * of its parent MonoItems, applies their current choice and refreshes the renderer through
 * UpdateMaterial, and it unsubscribes on disable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;




namespace Customization
{
    [ExecuteInEditMode]
    public class MeshTextureBinding : MonoBehaviour, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Sets skipReset so a later Reset keeps these cleared fields instead of reading textures
        /// back from the renderer's material.
        /// </summary>
        public void ClearDirectTextureBindings()
        {
            m_albedo = null;
            m_ao = null;
            skipReset = true;
        }

        /// <summary>
        /// ID looked up in m_collection when useCollection is on. By default it gets a random code,
        /// which matches no item, so the first collection item is used.
        /// </summary>
        public ID_Item materialIdNotFromCustomization = new ID_Item();
        [SerializeField] private bool m_useCollection = false;
        [SerializeField] private bool m_useUnitaryTextureCollection = false;
        public bool useCollection { get { return m_useCollection; } set { m_useCollection = value; } }
        public bool useUnitaryTextureCollection { get { return m_useUnitaryTextureCollection; } set { m_useUnitaryTextureCollection = value; } }

        /// <summary>
        /// acesible for texture collections
        /// </summary>
        [SerializeField, ResetButton, PropertyLabel("Unitary Collection")] private TextureCollection m_unitaryTextureCollection;
        /// <summary>
        /// Order: the own unitary collection when enabled (even if it is null), else the parent
        /// MonoItem's collection, else null.
        /// </summary>
        public TextureCollection textureCollection
        {
            set { m_unitaryTextureCollection = value; }
            get
            {
                if (m_useUnitaryTextureCollection)
                {
                    return m_unitaryTextureCollection;
                }
                if (parentMonoItem != null)
                {
                    return parentMonoItem.textureCollection;
                }

                return null;
            }
        }

        /// <summary>
        /// acesible for material collections
        /// </summary>
        [SerializeField, PropertyLabel("Material Collection")] private MaterialCollection m_collection;
        /// <summary>
        /// Refreshes the renderer only when the reference actually changes.
        /// </summary>
        public MaterialCollection collection
        {
            set
            {
                var prev = m_collection;
                m_collection = value;
                if (prev != value)
                {
                    UpdateMaterial();
                }
            }
            get { return m_collection; }
        }

        [SerializeField] private Material m_defaultMaterial;
        private Material m_overrideMaterial;
        /// <summary>
        /// Created on first need from a shader found by name, and shared by every instance that has
        /// neither a default nor an override.
        /// </summary>
        static Material _globalDefaultMaterial = null;
        private static Material globalDefaultMaterial
        {
            get
            {
                if (_globalDefaultMaterial == null)
                {
                    _globalDefaultMaterial = new Material(Shader.Find("Ai Vehicle/Carpaint"));
                }
                return _globalDefaultMaterial;
            }
        }

        [TextureKey, SerializeField] private string m_albedoKey = "none";
        [TextureKey, SerializeField] private string m_aoKey = "none";
        public string alias = "none";


        [SerializeField, ResetButton] Texture m_albedo;
        [SerializeField, ResetButton] Texture m_ao;

        /// <summary>
        /// enables customizable Texture Key,
        /// </summary>
        public string albedoKey
        {
            get
            {
                return m_albedoKey;
            }
            set
            {
                m_albedoKey = value;
                UpdateMaterial();

            }
        }



        /// <summary>
        /// Cleared path, within the parent's FBX source, of the mesh this component last had; Fix
        /// uses it to put that mesh back.
        /// </summary>
        [SerializeField] private string m_lastMeshPath = "none";

        /// <summary>
        /// enables customizable Texture Key,
        /// </summary>
        public string aoKey
        {
            get
            {
                return m_aoKey;
            }
            set
            {
                m_aoKey = value;
                UpdateMaterial();

            }
        }

        /// <summary>
        /// its true if overrided Material is Enabled
        /// </summary>
        public bool isOverridedMaterial
        {
            get
            {
                return m_overrideMaterial != null;
            }
        }

        /// <summary>
        /// Default material
        /// </summary>
        public Material defaultMaterial
        {
            get
            {
                return m_defaultMaterial;
            }
            set
            {
                m_defaultMaterial = value;
                // A default change is only visible when no override hides it, so only then is the
                // renderer refreshed.
                if (m_overrideMaterial == null)
                    UpdateMaterial();
            }
        }

        /// <summary>
        /// Overrided material, yoy can set back to null to acivate a default
        /// </summary>
        public Material overridedMaterial
        {
            get
            {
                return m_overrideMaterial;
            }
            set
            {
                m_overrideMaterial = value;
                UpdateMaterial();

            }
        }



        /// <summary>
        /// current material from least prioretised to: Default < Overrided 
        /// </summary>
        public Material material
        {
            // Priority: override, then the serialized default, then the shared fallback, so this
            // getter never returns null once the fallback exists.
            get
            {
                if (m_overrideMaterial == null)
                {
                    if (m_defaultMaterial == null)
                    {
                        return globalDefaultMaterial;
                    }
                    return m_defaultMaterial;
                }
                else
                    return m_overrideMaterial;
            }

        }



        public Texture ao
        {
            get
            {
                Texture buff = null;
                if (textureCollection != null)
                {
                    // The collection mapping wins. The direct field is used only when there is no
                    // collection or the key maps to null.
                    buff = textureCollection.Map(m_aoKey);
                }
                return buff == null ? m_ao : buff;
            }
        }



        public Texture albedo
        {
            get
            {
                Texture buff = null;
                if (textureCollection != null)
                {
                    buff = textureCollection.Map(m_albedoKey);
                }
                return buff == null ? m_albedo : buff;
            }
        }

        public GameObject aliasSource
        {
            get
            {
                if (parentMonoItem != null)
                {
                    return parentMonoItem.aliasSource;
                }
                return null;
            }
        }
        
        private MeshFilter m_meshFilter;

        public MeshFilter meshFilter
        {
            get
            {
                // Caches the lookup. GetComponent runs again only while the cache is null, for
                // example before RuntimeInit adds the component.
                return m_meshFilter = m_meshFilter != null ? m_meshFilter : GetComponent<MeshFilter>();
            }
        }

        private MeshRenderer m_meshRenderer;
        public MeshRenderer meshRenderer
        {
            get
            {
                return m_meshRenderer = m_meshRenderer != null ? m_meshRenderer : GetComponent<MeshRenderer>();
            }
        }

        /// <summary>
        /// exterimental
        /// </summary>
        [NonSerialized] private MonoItem m_parentMonoItem;
        /// <summary>
        /// Separates "not searched yet" from "searched, none found", so a null parent is cached as
        /// well. OnTransformParentChanged clears it to force a new search.
        /// </summary>
        [NonSerialized] private bool m_parentMonoItem_init;
        private List<MonoItem> m_parentsMonoItem;
        [NonSerialized] private List<MonoItem> m_boundParentsMonoItem;
        public MonoItem parentMonoItem
        {
            get
            {
                if (!m_parentMonoItem_init)
                {
                    m_parentMonoItem = null;
                    MonoItemUtilities.FindFirstParentOnNull(this, ref m_parentMonoItem);
                    m_parentMonoItem_init = true;
                }
                return m_parentMonoItem;
            }
            set
            {
                m_parentMonoItem = value;
                m_parentMonoItem_init = true;
            }
        }

        public List<MonoItem> parentsMonoItem
        {
            get
            {
                // Walks the hierarchy again on every read; the field only keeps the latest result.
                m_parentsMonoItem = MonoItemUtilities.FindAllParents(this);
                return m_parentsMonoItem;
            }
            set
            {
                m_parentsMonoItem = value;
            }
        }




        private void RuntimeInit()
        {
            if (meshFilter == null)
            {
                // Ensures both components exist before UpdateMaterial writes to meshRenderer.
                gameObject.AddComponent<MeshFilter>();
            }
            if (meshRenderer == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }

            if (!Application.isPlaying)
            {
                // Hidden only in edit mode; OnDestroy restores the flags so the components become
                // visible again.
                meshFilter.hideFlags = HideFlags.HideInInspector;
                meshRenderer.hideFlags = HideFlags.HideInInspector;
            }

            // Unbinding first keeps repeated inits from adding the same handler and list entry
            // twice to a controller.
            UnBindSelectors();
            BindPaintSelectors();
            // Applies the selections already made, since the subscriptions only react to future
            // selections.
            CallPaintBindSelectors();
            UpdateMaterial();
        }

        /// <summary>
        /// Compares where the current mesh sits in the parent's FBX source with the stored path.
        /// The first call with no stored path only records it. Later, if both paths are known and
        /// differ, the mesh at the stored path is put back. Example: stored "Car/Door" with the
        /// mesh now at "Car/Hood" restores Car/Door's mesh.
        /// </summary>
        public void Fix()
        {
            if (parentMonoItem != null)
            {

                string path = parentMonoItem.fbxSource.GetPath(meshFilter.sharedMesh);
                path = FBXSource.ClearPath(path);

                m_lastMeshPath = FBXSource.ClearPath(m_lastMeshPath);

                if (m_lastMeshPath == "none")
                {
                    m_lastMeshPath = path;
                    return;
                }
                if (path != "none" && m_lastMeshPath != "none")
                {
                    if (m_lastMeshPath != path)
                    {
                        meshFilter.sharedMesh = parentMonoItem.fbxSource.FindMeshByPath(m_lastMeshPath);
                    }
                }
            }
        }


        void OnTransformParentChanged()
        {
            m_parentMonoItem_init = false;
        }

        void Start()
        {
            RuntimeInit();
            // Unity calls OnEnable before Start, so this mark keeps the first OnEnable from
            // initialising and lets only later enables redo RuntimeInit.
            enableAfterStartMark = true;
        }

        private bool enableAfterStartMark = false;
        void OnEnable()
        {
            if (enableAfterStartMark)
            {
                RuntimeInit();
            }
        }

        void OnDisable()
        {
            UnBindSelectors();
        }

        bool skipReset = false;

        void Reset()
        {

            if (meshRenderer == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
            if (meshFilter == null)
            {
                gameObject.AddComponent<MeshFilter>();
            }
            // Unless ClearDirectTextureBindings ran, captures _MainTex and _AoTex from the
            // renderer's current shared material as the direct fallback textures.
            if (!skipReset)
            {
                if (meshRenderer.sharedMaterial != null)
                {
                    if (meshRenderer.sharedMaterial.HasProperty("_MainTex"))
                    {
                        m_albedo = meshRenderer.sharedMaterial.GetTexture("_MainTex");
                    }
                    if (meshRenderer.sharedMaterial.HasProperty("_AoTex"))
                    {
                        m_ao = meshRenderer.sharedMaterial.GetTexture("_AoTex");
                    }
                }
            }
        }

        public void CallPaintBindSelectors()
        {
            // ORs the results over every material controller of every parent. If none accepted a
            // material, the override is cleared so the default shows.
            bool bound = false;
            foreach (MonoItem monoItem in parentsMonoItem)
            {
                foreach (var selectionCntroller in monoItem.selectionControllers_materialItem)
                {
                    bound |= BindMaterialItem(selectionCntroller.alias, selectionCntroller.currentTemplateItem);
                }
            }

            if (!bound)
            {
                overridedMaterial = null;
            }
        }

        public void BindPaintSelectors()
        {
            // Keeps the exact list subscribed to, so UnBindSelectors detaches from the same
            // MonoItems even if the hierarchy has changed since.
            m_boundParentsMonoItem = parentsMonoItem;
            foreach (MonoItem monoItem in m_boundParentsMonoItem)
            {
                foreach (var selectionCntroller in monoItem.selectionControllers_materialItem)
                {
                    if (alias == selectionCntroller.alias)
                    {
                        selectionCntroller.onSelected += BindMaterialItem;
                        selectionCntroller.meshTextureBindings.Add(this);

                    }
                }
            }
        }

        public void UnBindSelectors()
        {
            // Falls back to a fresh parent search when nothing was bound yet. Every controller is
            // detached whatever its alias, since removing a handler or entry that is absent does
            // nothing.
            foreach (MonoItem monoItem in m_boundParentsMonoItem ?? parentsMonoItem)
            {
                foreach (var selectionCntroller in monoItem.selectionControllers_materialItem)
                {
                    selectionCntroller.onSelected -= BindMaterialItem;
                    selectionCntroller.meshTextureBindings.Remove(this);
                }
            }
        }

        private bool BindMaterialItem(string alias, MaterialItem item)
        {
            // Ignored while useCollection is on, for another alias or for a null item. The this !=
            // null test uses Unity's overloaded comparison, so a destroyed component still
            // attached to an event applies nothing.
            if (!useCollection && alias == this.alias && item != null && this != null)
            {
                overridedMaterial = item.material;
                return true;
            }
            return false;
        }


        void OnDestroy()
        {
            if (m_meshFilter != null)
                m_meshFilter.hideFlags = HideFlags.None;
            if (m_meshRenderer != null)
                m_meshRenderer.hideFlags = HideFlags.None;
        }

        void MapMaterialFromCollection()
        {
            // Looks the item up by materialIdNotFromCustomization; if it is missing or not a
            // MaterialItem, the first item is used. The field is written directly, bypassing the
            // overridedMaterial setter, so UpdateMaterial is not re-entered.
            MaterialItem buff = m_collection.MapItem(materialIdNotFromCustomization).item as MaterialItem;
            if (buff == null)
            {
                buff = m_collection.items[0];
            }
            if (buff != null)
            {
                m_overrideMaterial = buff.material;
            }
        }

        /// <summary>
        /// Forces material and property block to update.
        /// only for advaced coders who know how tu use this! dont mention me
        /// </summary>
        public void UpdateMaterial(bool onlyPropertyBlock = false)
        {
            if (m_collection != null && m_useCollection)
            {
                MapMaterialFromCollection();
            }
            // A new block replaces the renderer's whole previous block, so a texture that became
            // null is dropped rather than kept.
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            if (!onlyPropertyBlock && material != null)
                meshRenderer.sharedMaterial = AoTextureBindingManager.GetMaterial(material);
            if (albedo != null)
                block.SetTexture("_MainTex", albedo);
            if (ao != null)
                block.SetTexture("_AoTex", ao);
            meshRenderer.SetPropertyBlock(block);
        }

        public void Rename()
        {
            if (meshFilter.sharedMesh != null)
            {
                // Example: mesh "Door_Left" renames the GameObject to "door left".
                string Name = meshFilter.sharedMesh.name.Replace('_', ' ');
                Name = Name.ToLower();
                name = Name;
            }
        }

        public void OnAfterDeserialize()
        {


        }

        public void OnBeforeSerialize()
        {

        }
    }
}

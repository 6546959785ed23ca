/*
 * Wraps a model hierarchy (source) and an optional alias hierarchy, and converts between meshes
 * and slash-separated transform paths. GetPath climbs to the topmost ancestor, finds the
 * MeshFilter holding a given mesh and builds a Root/Child/Leaf path. ClearPath trims each segment
 * at its first space. FindMeshByPath compares cleared paths to pick a mesh back out of source.
 * Copy and Paste pass values through one static clipboard instance via ObjectCopier, and
 * SimplifyAnchorName normalises names so FindTransformViaAlias can match anchors in the alias
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Customization
{
    [Serializable]
    public class FBXSource
    {
        [SerializeField]                                               public string searchFilter = string.Empty;
        [SerializeField] private GameObject source;
        [SerializeField] private GameObject aliasSource;
        public bool aliasFromMesh = true;
        public float scale = 1;
        /// <summary>
        /// Static, so one copied value is shared by all instances; it stays null until Copy has run
        /// once.
        /// </summary>
        private static FBXSource clippboard;

        public GameObject MeshSource
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }


        public GameObject AliasSource
        {
            get
            {
                // Falls back to source when no alias is assigned or when aliasFromMesh is true.
                return aliasSource != null && !aliasFromMesh ? aliasSource : source;
            }
            set
            {
                aliasSource = value;
            }
        }

        public void Copy()
        {
            clippboard = new FBXSource();
            // A fresh instance on every copy, so the clipboard is never this object itself.
            ObjectCopier.CopyPrimitveTypes(this, clippboard);
        }

        /// <summary>
        /// The argument is not read. Values come only from the static clipboard, and nothing
        /// happens before the first Copy.
        /// </summary>
        public void Paste(object source)
        {
            if (clippboard != null)
            {
                ObjectCopier.CopyPrimitveTypes(clippboard, this);
            }
        }

        public string GetPath(MeshFilter meshFileter)
        {
            if (meshFileter == null)
            {
                return "none";
            }
            return GetPath(meshFileter.sharedMesh);
        }

        public string GetPath(Mesh mesh)
        {
            string path = string.Empty;
            if (source == null)
            {
                return "none";
            }
                // Searches from the topmost ancestor rather than from source, and includes
                // inactive objects, so any MeshFilter under that root can match.
                Transform root = source.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
            var meshes = root.GetComponentsInChildren<MeshFilter>(true);
            MeshFilter selected = null;
            foreach (var item in meshes)
            {
                // A candidate needs the very same mesh reference and an equal mesh name; the first
                // such filter wins.
                if (item.sharedMesh != null && item.sharedMesh == mesh && item.sharedMesh.name == mesh.name)
                {
                    selected = item;
                    break;
                }
            }
            if (selected != null)
			{
				Transform t = selected.transform;
				string name = t.name;
				// Only the leaf name is cut at its first space; ancestor names keep their spaces
				// until ClearPath removes them. Example: leaf "Door L" under root "Car" gives
				// "Car/Door".
				string[] names = name.Split(new char[]{' '});
				path += names[0];
				for (; t.parent != null;)
				{
                    t = t.transform.parent;
					path = t.name + '/' + path;
				}
				return path;
			}

            return "none";
        }

        /// <summary>
        /// Depth-first match of path segments against the hierarchy. Callers start with deepth 0.
        /// The name of root up to its first space must equal path[deepth]. At the last segment root
        /// itself is returned; otherwise the first child subtree that matches the rest wins, and a
        /// mismatch gives null.
        /// </summary>
        public Transform FindMeshTransformByPath(string[] path, int deepth, Transform root)
        {
            string nameBuf = root.name.Split(new char[] { ' ' })[0];

            if (nameBuf == path[deepth])
            {
                if (deepth == path.Length - 1)
                {
                    return root;
                }
                else
                {
                    for (int i = 0; i < root.childCount; i++)
                    {
                        Transform buf = FindMeshTransformByPath(path, deepth + 1, root.GetChild(i));
                        if (buf != null)
                        {
                            return buf;
                        }
                    }
                }
            }
            return null;
        }

        public static string ClearPath(string path)
        {
            var splited = path.Split('/');
            for (int i = 0; i < splited.Length; i++)
            {
                    // Example: "Car 1/Door L" becomes "Car/Door".
                    splited[i] = splited[i].Split(' ')[0];
            }

            return string.Join("/", splited);
        }

        public Mesh FindMeshByPath(string path)
        {
            if (source == null)
            {
                return null;
            }
            string cleared = ClearPath(path);

            // Only active children of source are listed here, and each one's path is rebuilt
            // through GetPath and compared in cleared form. GetPath reports the first filter using
            // a mesh, so filters that share one mesh report the same path.
            var meshes = source.GetComponentsInChildren<MeshFilter>();
            foreach (var item in meshes)
            {
                if (cleared == ClearPath(GetPath(item)))
                {
                    return item.sharedMesh;
                }
            }
            return null;
        }

        public Mesh FindMesh(string name)
        {
            if (source == null)
            {
                return null;
            }
            var splited = name.Split('/');
            if (splited.Length == 0)
            {
                return null;
            }
            // Only the last segment counts, and it is compared with the GameObject name exactly,
            // spaces included; "Car/Door" looks for an object named "Door".
            name = splited[splited.Length - 1];
            var meshes = source.GetComponentsInChildren<MeshFilter>();
            foreach (var item in meshes)
            {
                if (item.name == name)
                {
                    return item.sharedMesh;
                }
            }
            return null;
        }


        /// <summary>
        /// Scratch list cleared and reused on every call, so its contents mean something only
        /// within one call.
        /// </summary>
        static List<string> chunks_buffor = new List<string>(100);
        public static string SimplifyAnchorName(string nameToSimplify)
        {
            chunks_buffor.Clear();

            string[] parts = nameToSimplify.Split('_');
            foreach (string item in parts)
            {
                // Drops each chunk that ToUpper leaves unchanged (all-uppercase, digit-only or
                // empty) and the exact chunk "anchor". Example: "CAR_door_anchor_L" gives "door".
                if (item.ToUpper() != item)
                {
                   if (item != "anchor")
                   {
                        chunks_buffor.Add(item);
                   }
                }
            }
            return string.Join("_", chunks_buffor.ToArray());
        }
        public Transform FindTransformViaAlias(string fbxPrefix)
        {
            string transformName = FBXSource.SimplifyAnchorName(fbxPrefix);
            GameObject toSearch = AliasSource;
            if (toSearch != null)
            {
                // Includes the alias root and its active descendants. The first one whose
                // simplified name equals the simplified prefix is returned; the result is null if
                // nothing matches or no hierarchy exists.
                Transform[] tranformsFromRootCarPart = toSearch.GetComponentsInChildren<Transform>();
                foreach (Transform transformCarPart in tranformsFromRootCarPart)
                {
                    string simpledName = FBXSource.SimplifyAnchorName(transformCarPart.name);
                    if (simpledName == transformName)
                    {
                        return transformCarPart;
                    }
                }
            }


            return null;
        }
    }
}

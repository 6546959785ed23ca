/*
 * Context-menu command that copies a local position from a child of the prefab onto this object.
 */
using UnityEngine;

public class ReadOrginalPosition : MonoBehaviour
{
    public GameObject prefab;
    [ContextMenu("Read Position")]
    void Read()
    {
        var mesh = GetComponent<MeshFilter>();
        if (mesh != null)
        {
            var items = prefab.GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < items.Length; i++)
            {
                // Children are matched by GameObject name against the name of this object's shared
                // mesh, and the last match wins.
                if (items[i].name == mesh.sharedMesh.name)
                {
                    transform.localPosition = items[i].transform.localPosition;
                }
            }
        }
    }
}

/*
 * Holds a single prefab reference set in the Inspector and has no behaviour of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabInstance : MonoBehaviour {

    public GameObject prefab;
}

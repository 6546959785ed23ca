/*
 * Demonstrates the object pool: on start it takes the scene's pool instance and runs an endless
 * coroutine that spawns every prefab in turn at random points, while the GUI box lists each pool's
 * spawned and total counts.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns random assets.
/// </summary>
[RequireComponent(typeof(ObjectsPool))]
public class DemoScene : MonoBehaviour {
    private ObjectsPool poolObj;
    public GameObject[] prefabs;

    private void Start()
    {
        //Gets the "ObjectsPool" isntance.
        poolObj = ObjectsPool.Instance;
        //Begin spawning here.
        StartCoroutine(RandomSpawning());
    }

    private void OnGUI()
    {
        GUILayout.BeginVertical(GUI.skin.box, GUILayout.Width(200));
        foreach (Pool pool in poolObj.pools)
        {
            GUILayout.Label("Spawned: " + pool.spawnedCount + "/" + pool.totalCount);
        }

        GUILayout.EndVertical();
    } 

    /// <summary>
    /// Continuously spawn random objects.
    /// </summary>
    /// <returns>yield WaitForSeconds</returns>
    private IEnumerator RandomSpawning()
    {
        //Random spawning.
        while (true)
        {
            // Prefabs spawn one at a time 0.1 s apart, then a further 0.2 s pause follows; with
            // three prefabs one full round takes 0.5 s.
            for (int i = 0; i < prefabs.Length; i++)
            {
                //Get a random position to spawn at.
                Vector3 randomPos = UnityEngine.Random.insideUnitSphere * 10f;

                prefabs[i].Spawn(randomPos, Quaternion.identity);
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
}

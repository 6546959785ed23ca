/*
 * Returns its object to the pool a set number of seconds after each spawn, through a coroutine
 * started when OnSpawn is called.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Object despawn after given seconds.
/// </summary>
public class DespawnIn : MonoBehaviour {

    /// <summary>
    /// Seconds to wait before despawning.
    /// </summary>
    public float time;

    public void OnSpawn()
    {
        StartCoroutine("Destroy");
    }

    /// <summary>
    /// Despawn here.
    /// </summary>
    IEnumerator Destroy()
    {
        yield return new WaitForSeconds(time);
        gameObject.Despawn();
    }
}

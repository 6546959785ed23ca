/*
 * Lets any component type T be reached through a lazily found scene instance: the first Instance
 * read searches the scene and caches the result, and later reads reuse it.
 */
using UnityEngine;

/// <summary>
/// Singleton pattern to keep monoBehavior class only one instance of it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    /// <summary>
    /// Returns the instance of this singleton.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));

                // With no T in the scene, an error is logged and null is returned, so the next
                // read searches again.
                if (instance == null)
                {
                    Debux.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
                }
            }
            return instance;
        }
    }
}

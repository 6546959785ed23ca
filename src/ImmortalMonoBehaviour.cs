using UnityEngine;

/// <summary>
/// Returns object if is destroyed e.g. by sceen change
/// </summary>
public class ImmortalMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static flag: the first instance survives scene loads and later copies destroy themselves.
    /// </summary>
    public static bool created = false;

    void Awake()
    {
        if (created)
        {
            DestroyImmediate(gameObject);
            return;
        }
        created = true;
        // Preserves only the first instance, so loading a scene with another copy never duplicates
        // it.
        DontDestroyOnLoad(this);
    }
}

/*
 * Keeps one surviving instance per T in edit and play mode: the first Awake claims the static
 * slot, and each later one destroys its own GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IndependetSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;
    public static bool created = false;
    void Awake()
    {
        if (created && _instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        _instance = this as T;
        created = true;

        // DontDestroyOnLoad applies only in play mode, so edit-mode instances skip it.
        if (Application.isPlaying)
            GameObject.DontDestroyOnLoad(this);

        AfterCreateInstance();
    }
    /// <summary>
    /// Runs only for the instance that claimed the slot, after it is stored.
    /// </summary>
    protected virtual void AfterCreateInstance() { }

    public static T instance
    {
        get
        {
            if (IndependetSingletonBehaviour<T>._instance == null)
                IndependetSingletonBehaviour<T>._instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));

            if (IndependetSingletonBehaviour<T>._instance == null)
            {
                // With no instance in the scene, a new GameObject is created. AddComponent runs
                // Awake immediately, which registers the new instance when T derives from this
                // class.
                var gameObject = new GameObject("_instance");
                var item = gameObject.AddComponent<T>();
                IndependetSingletonBehaviour<T>._instance = item as T;
            }

            return IndependetSingletonBehaviour<T>._instance;
        }
        set
        {
            IndependetSingletonBehaviour<T>._instance = value;
        }
    }
}

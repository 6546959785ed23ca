/*
 * Shares one static instance per T, found with FindObjectOfType whenever it is read while unset or
 * destroyed. The setter overrides it, and nothing is created when no instance exists.
 */
using UnityEngine;
using System;

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T instance
    {
        get
        {
            if (SingletonBehaviour<T>._instance == null)
                SingletonBehaviour<T>._instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
            return SingletonBehaviour<T>._instance;
        }
        set
        {
            SingletonBehaviour<T>._instance = value;
        }
    }
}

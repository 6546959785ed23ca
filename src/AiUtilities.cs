/*
 * Helpers that destroy objects with the call suited to play or edit mode, swap a list entry with
 * its neighbour by item or by index, and read or write a public property or field of type T by
 * name through reflection. AutoFieldPropertyInfo resolves its member once when constructed, so
 * later GetValue and SetValue calls reuse that lookup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class AiUtilities
{
    /// <summary>
    /// Object.Destroy is deferred and meant for play mode, so edit-mode tooling gets
    /// DestroyImmediate instead.
    /// </summary>
    public static void Destroy(GameObject go)
    {
        if (Application.isPlaying)
            UnityEngine.Object.Destroy(go);
        else
            UnityEngine.Object.DestroyImmediate(go);
    }

    public static void DestroyAuto(this GameObject obj)
    {
        if (obj != null)
        {
            AiUtilities.Destroy(obj.gameObject);
        }
    }


    public static void DestroyAuto(this Transform obj)
    {
        if (obj != null)
        {
            AiUtilities.Destroy(obj.gameObject);
        }
    }


    /// <summary>
    /// With includeGameObject false only the component is removed, again choosing deferred or
    /// immediate destruction by play mode.
    /// </summary>
    public static void DestroyAuto(this MonoBehaviour obj, bool includeGameObject = true)
    {
        if (includeGameObject)
            AiUtilities.Destroy(obj.gameObject);
        else
            if (Application.isPlaying)
                UnityEngine.Object.Destroy(obj);
        else
            UnityEngine.Object.DestroyImmediate(obj);
    }

    /// <summary>
    /// Swaps the first occurrence of the item with the entry before it, so moving "c" in [a,b,c]
    /// gives [a,c,b]; the first element, null, and an item IndexOf reports as -1 leave the list
    /// unchanged.
    /// </summary>
    public static void MoveUp<T>(T objectToMove, List<T> list)
    {
        if (objectToMove == null)
            return;

        var index = list.IndexOf(objectToMove);
        if (index > 0 && list.Count > 1)
        {
            T tempObject = objectToMove;
            T tempPrev = list[index-1];
            list[index - 1] = tempObject;
            list[index] = tempPrev;
        }
    }

    /// <summary>
    /// Swaps the first occurrence with the entry after it, so moving "a" in [a,b,c] gives [b,a,c];
    /// the last element stays put.
    /// </summary>
    public static void MoveDown<T>(T objectToMove, List<T> list)
    {
        if (objectToMove == null)
            return;

        var index = list.IndexOf(objectToMove);
        if (index >= 0 && index +1 < list.Count)
        {
            T tempObject = objectToMove;
            T tempPrev = list[index + 1];
            list[index + 1] = tempObject;
            list[index ] = tempPrev;
        }
    }



    /// <summary>
    /// id must be a valid index or the list indexer throws; a null entry at id is left in place.
    /// </summary>
    public static void MoveUp<T>(int id, List<T> list)
    {
        var objectToMove = list[id];
        if (objectToMove == null)
            return;

        if (id > 0 && list.Count > 1)
        {
            T tempObject = objectToMove;
            T tempPrev = list[id-1];
            list[id - 1] = tempObject;
            list[id ] = tempPrev;
        }
    }

    /// <summary>
    /// The last index fails id + 1 &lt; Count, so nothing changes.
    /// </summary>
    public static void MoveDown<T>(int id, List<T> list)
    {
        var objectToMove = list[id];
        if (objectToMove == null)
            return;

        if (id + 1 < list.Count)
        {
            T tempObject = objectToMove;
            T tempPrev = list[id + 1];
            list[id + 1] = tempObject;

            list[id] = tempPrev;
        }
    }


    /// <summary>
    /// Resolves a public member by name, trying a property first and then a field, and accepts it
    /// only when its declared type is exactly T, not a subtype or a convertible type.
    /// </summary>
    public class AutoFieldPropertyInfo<T>
    {
        PropertyInfo propertyInfo;
        FieldInfo fieldInfo;
        public bool isNull { get; private set; }

        public bool isProperty { get; private set; }


        public AutoFieldPropertyInfo(string name, Type type)
        {
            CollectByType(name, type);
        }


        public AutoFieldPropertyInfo(string name, object target)
        {
            if (target == null)
                isNull = true;
            else
                CollectByType(name, target.GetType());
        }


        /// <summary>
        /// When targetComponent is null, components are tried in GetComponents order and the first
        /// one that exposes a matching member is written back through the ref. With T = bool and
        /// name "enabled", a Transform is skipped and the first Behaviour is chosen. If no
        /// component matches, targetComponent stays null and isNull is true.
        /// </summary>
        public AutoFieldPropertyInfo(string name, GameObject go, ref Component targetComponent)
        {
            if (targetComponent == null)
            {
                var components = go.GetComponents<Component>();
                foreach (var item in components)
                {
                    CollectByType(name, item.GetType());
                    if (!isNull)
                    {
                        targetComponent = item;
                        break;
                    }
                }

            }
            else
            {
                CollectByType(name, targetComponent.GetType());
            }
        }

        private void CollectByType(string name, Type type)
        {

            propertyInfo = type.GetProperty(name);
            if (propertyInfo != null && propertyInfo.PropertyType == typeof(T))
            {
                isProperty = true;
                isNull = false;
            }
            else
            {
                fieldInfo = type.GetField(name);
                isProperty = false;
                if (fieldInfo != null && fieldInfo.FieldType == typeof(T))
                {
                    isNull = false;
                }
                else
                    isNull = true;
            }
        }

        /// <summary>
        /// GetValue throws when no member was resolved, while SetValue below does nothing in that
        /// case.
        /// </summary>
        public T GetValue(object obj)
        {
            if (isNull)
                throw new Exception("auto field property have null member info");

            if (isProperty)
                return (T)propertyInfo.GetValue(obj, null);
            else
                return (T)fieldInfo.GetValue(obj);
        }

        public void SetValue(object obj, T value)
        {
            if (isNull)
                return;

            if (isProperty)
                propertyInfo.SetValue(obj, value, null);
            else
                fieldInfo.SetValue(obj, value);
        }
    }

}

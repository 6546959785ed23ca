/*
 * Copies field values between two objects by reflection. CopyPrimitveTypes copies only value-like
 * fields and gives AnimationCurve fields a fresh curve. Clone visits the fields of T and hands
 * plain class references other than strings and collections to a nested Clone call rather than
 * assigning them.
 */
using System;
using UnityEngine;
using System.Reflection;

public static class ObjectCopier
{
    /// <summary>
    /// Counts CLR primitives plus Vector2, Vector3, Vector4 and Color as copyable; string and enum
    /// types are not primitive, so CopyPrimitveTypes leaves such fields alone.
    /// </summary>
    static bool IsPrimitiveType(System.Type type)
    {
        if (type.IsPrimitive) return true;

        if (type == typeof(UnityEngine.Vector3)
           || type == typeof(UnityEngine.Vector4)
           || type == typeof(UnityEngine.Vector2)
           || type == typeof(UnityEngine.Color))
        {
            return true;
        }
        return false;
    }

    public static void CopyPrimitveTypes(object source, object destination)
    {
        // Fields come from the source's runtime type, so destination must be that type or derived
        // from it, or FieldInfo.SetValue throws.
        FieldInfo[] myObjectFields = source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
        foreach (FieldInfo fi in myObjectFields)
        {
            if (fi.GetCustomAttributes(typeof(NonSerializedAttribute), false).Length > 0)
            {
                continue;
            }
            if (fi.FieldType == typeof(UnityEngine.AnimationCurve))
            {
                // Building a new curve from the keys keeps source and destination from sharing one
                // AnimationCurve instance.
                fi.SetValue(destination, new AnimationCurve((fi.GetValue(source) as AnimationCurve).keys));
            }
            else if (fi.FieldType == typeof(GameObject))
            {
                fi.SetValue(destination, fi.GetValue(source));
            }
            else if (IsPrimitiveType(fi.FieldType))
            {
                fi.SetValue(destination, fi.GetValue(source));
            }
        }

        myObjectFields = source.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (FieldInfo fi in myObjectFields)
        {
            // Non-public fields are copied only when they carry SerializeField, and they follow
            // the same three cases as above.
            if (fi.GetCustomAttributes(typeof(SerializeField), false).Length > 0)
            {
                if (fi.FieldType == typeof(UnityEngine.AnimationCurve))
                {
                    fi.SetValue(destination, new AnimationCurve((fi.GetValue(source) as AnimationCurve).keys));
                }
                else if (fi.FieldType == typeof(GameObject))
                {
                    fi.SetValue(destination, fi.GetValue(source));
                }
                else if (IsPrimitiveType(fi.FieldType))
                {
                    fi.SetValue(destination, fi.GetValue(source));
                }
            }
        }
    }

    /// <summary>
    /// Only fields of the static type T are visited (of source's runtime type when T is object);
    /// non-public fields need SerializeField, and destination is returned.
    /// </summary>
    public static T Clone<T>(T source, T destination)
    {
        System.Type type = typeof(T) == typeof(object) ? source.GetType() : typeof(T);
        FieldInfo[] myObjectFields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        foreach (FieldInfo fi in myObjectFields)
        {
            if (fi.GetCustomAttributes(typeof(NonSerializedAttribute), false).Length > 0)
            {
                continue;
            }
            // A class-typed field whose source value is not a UnityEngine.Object, a string or a
            // collection goes to the nested Clone call and is never assigned, so the destination
            // keeps its own reference; a null source value or destination value is assigned.
            if (IsNestedClass(fi, source, destination))
            {
                Clone<object>(fi.GetValue(source), fi.GetValue(destination));
            }
            else
            {
                fi.SetValue(destination, fi.GetValue(source));
            }
        }

        myObjectFields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (FieldInfo fi in myObjectFields)
        {
            if (fi.GetCustomAttributes(typeof(SerializeField), false).Length > 0)
            {
                if (IsNestedClass(fi, source, destination))
                {
                    Clone<object>(fi.GetValue(source), fi.GetValue(destination));
                }
                else
                {
                    fi.SetValue(destination, fi.GetValue(source));
                }
            }
        }

        return destination;
    }

    static bool IsNestedClass(FieldInfo fi, object source, object destination)
    {
        object value = fi.GetValue(source);
        return fi.FieldType.IsClass && value != null && fi.GetValue(destination) != null
            && !(value is UnityEngine.Object) && !(value is string) && !(value is System.Collections.ICollection);
    }
}

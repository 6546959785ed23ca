/*
 * Setters and lazy getters for backing fields passed by ref. The setters return true only when
 * they stored a different value, and the getters fill an unset field on first use.
 */
using System;
using UnityEngine;

internal static class SetPropertyUtility
{
    private static System.Random random;

    public static bool SetColor(ref Color currentValue, Color newValue)
    {
        // Compares exactly, channel by channel, so a change in any channel, alpha included, counts
        // as a change.
        if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
            return false;
        currentValue = newValue;
        return true;
    }

    public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
    {
        if (currentValue.Equals(newValue))
            return false;

        currentValue = newValue;
        return true;
    }

    public static int GetInt(ref int value, int defaultValue)
    {
        // -1 marks unset; it is replaced by defaultValue, and the field keeps that value
        // afterwards.
        if (value == -1) value = defaultValue; return value;
    }

    public static int GetRandomInt(ref int value)
    {
        if (value == -1 || value == 0)
        {
            if (random == null)
                random = new System.Random();

            // Next's upper bound is exclusive, so the result lies in 1..int.MaxValue-1 and never
            // matches the 0 or -1 markers; one Random is shared by all calls.
            value = random.Next(1, int.MaxValue);
        }
        return value;
    }


    public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
    {
        // Two nulls count as unchanged; otherwise currentValue's own Equals decides.
        if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
            return false;

        currentValue = newValue;
        return true;
    }

    public static T GetClass<T>(ref T currentValue, params object[] args) where T : class
    {
        // Activator picks the constructor that matches args, and with no args it uses the
        // parameterless one.
        if (currentValue == null)
            currentValue = Activator.CreateInstance(typeof(T), args) as T;

        return currentValue;
    }


    public static T GetComponent<T>(ref T currentValue, Component obj, bool create, params object[] args) where T : Component
    {
        if (currentValue == null)
        {
            currentValue = obj.GetComponent<T>();
            if (currentValue == null && create)
                currentValue = obj.gameObject.AddComponent<T>();
        }
        return currentValue;
    }
}

/*
 * Two inspector attributes. One names a method and sets a button width, the other marks a
 * separator with an optional title.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class InspectorButtonAttribute : PropertyAttribute
{
    /// <summary>
    /// Static and writable: changing it affects only attributes created afterwards, because each
    /// instance copies it into _buttonWidth.
    /// </summary>
    public static float kDefaultButtonWidth = 150;

    public readonly string MethodName;

    private float _buttonWidth = kDefaultButtonWidth;

    public InspectorButtonAttribute(string MethodName)
    {
        this.MethodName = MethodName;
    }

    public float ButtonWidth
    {
        get { return _buttonWidth; }
        set { _buttonWidth = value; }
    }
}

public class SeparatorAttribute : PropertyAttribute
{
    public readonly string title;

    public SeparatorAttribute()
    {
        // The parameterless form gives an empty title rather than null.
        title = string.Empty;
    }

    public SeparatorAttribute(string _title)
    {
        title = _title;
    }
}

/*
 * Inspector attribute carrying a label string; its order of -1 sorts it ahead of attributes that
 * keep the default order.
 */
using System.Xml.Serialization;
using UnityEngine;

public class PropertyLabelAttribute : PropertyAttribute
{
    public readonly string label;
    public PropertyLabelAttribute(string label)
    {
        this.order = -1;
        this.label = label;
    }
}

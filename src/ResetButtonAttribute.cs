/*
 * PropertyAttribute with no data, serving only as a marker on serialized fields.
 */
using System.Xml.Serialization;
using UnityEngine;

public class ResetButtonAttribute : PropertyAttribute
{
    public ResetButtonAttribute()
    {

    }
}

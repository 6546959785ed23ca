/*
 * Serializable record of one track point's index, placement and spline parameter.
 */
using System;
using UnityEngine;

[Serializable]
public class TrackPoint
{
    public int Index;

    public Vector3 ObjectPosition;
    public Quaternion ObjectRotation;

    public float SplinePosition;
}

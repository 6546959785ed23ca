/*
 * Asset that stores one track layout: object ids, spawn parameters, the positions and rotations of
 * track points and checkpoints, the spline nodes, the start pose and the length. Set copies every
 * field from another instance and returns itself; the copy constructor calls it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackModelData : ScriptableObject
{
    public int TrackPointObjectId;
    public int CheckPointObjectId;

    public List<float> Items;

    public bool Zone = false;

    public List<float> CheckPointsSpawnPoints = new List<float>();
    public List<float> TrackPointsSpawnPoints = new List<float>();

    public List<Vector3> TrackPointsPositions = new List<Vector3>();
    public List<Quaternion> TrackPointsRotations = new List<Quaternion>();

    public List<Vector3> CheckPointsPositions = new List<Vector3>();
    public List<Quaternion> CheckPointsRotations = new List<Quaternion>();

    public List<int> CheckPoints = new List<int>();
    public List<int> CheckPointsParts = new List<int>();

    /// <summary>
    /// These default to empty arrays rather than null, so an unfilled asset simply has zero spline
    /// nodes.
    /// </summary>
    public Vector3[] SplineNodePositionsArray = new Vector3[0];
    public Quaternion[] SplineNodeRotationsArray = new Quaternion[0];

    public Vector3 StartPoint = Vector3.zero;
    /// <summary>
    /// Defaults to world forward, (0,0,1).
    /// </summary>
    public Vector3 StartPointForward = Vector3.forward;

    public float Length = 0;

    public TrackModelData()
    {

    }

    public TrackModelData(TrackModelData other)
    {
        Set(other);
    }

    /// <summary>
    /// other must not be null, since every field is read from it. Returning this lets callers chain
    /// the call.
    /// </summary>
    public TrackModelData Set(TrackModelData other)
    {
        TrackPointObjectId = other.TrackPointObjectId;
        CheckPointObjectId = other.CheckPointObjectId;
        // Lists and arrays are reference types, so this assigns references. Afterwards both
        // instances share the same collections, and a change made through one shows in the other.
        Items = other.Items;

        CheckPointsSpawnPoints = other.CheckPointsSpawnPoints;
        TrackPointsSpawnPoints = other.TrackPointsSpawnPoints;

        TrackPointsPositions = other.TrackPointsPositions;
        TrackPointsRotations = other.TrackPointsRotations;

        CheckPointsPositions = other.CheckPointsPositions;
        CheckPointsRotations = other.CheckPointsRotations;

        CheckPoints = other.CheckPoints;
        CheckPointsParts = other.CheckPointsParts;

        SplineNodePositionsArray = other.SplineNodePositionsArray;
        SplineNodeRotationsArray = other.SplineNodeRotationsArray;

        Zone = other.Zone;

        StartPoint = other.StartPoint;
        StartPointForward = other.StartPointForward;

        Length = other.Length;

        return this;
    }
}

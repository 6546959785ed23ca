/*
 * Lays out a track along a spline and keeps its pooled point objects in step with that layout.
 * LoadData takes saved data, rebuilds the spline nodes, picks default checkpoints if none are set,
 * then calls UpdateView. In the editor, UpdateView runs UpdatePoints to turn the point count into
 * spline offsets, positions and rotations stored in Data. It then spawns pooled objects at those
 * positions, or only empties the object lists when points are hidden, and re-initialises the
 * controller last. In play mode, UpdateView only resets the pools.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackModel : MonoBehaviour
{
    [System.NonSerialized] private Pool _trackPointPool = null;

    public Pool TrackPointPool
    {
        get
        {
            // Looked up by TrackPointObjectId on first use and cached, so a later id change takes
            // effect only after UpdatePool.
            _trackPointPool = _trackPointPool ?? ObjectsPool.Instance.pools[TrackPointObjectId];
            return _trackPointPool;
        }
    }

    [System.NonSerialized] private Pool _checkPointPool = null;

    public Pool CheckPointPool
    {
        get
        {
            _checkPointPool = _checkPointPool ?? ObjectsPool.Instance.pools[CheckPointObjectId];
            return _checkPointPool;
        }
    }

    public int TrackPointObjectId = -1;
    public int CheckPointObjectId = -1;

    [SerializeField] public List<GameObject> CheckPointsObjects = new List<GameObject>();
    [SerializeField] public List<GameObject> TrackPointsObjects = new List<GameObject>();

    public bool PointsHided = false;
    public bool PointsCleared = false;

    public TrackModelData Data; 

    [SerializeField] private SplineSpawner _spawner;
    public float LastPointOffset = 0.01f;

    public float FirstPointOffset = 0.0f;
    public float VisionSplineOffset = 0.0f;

    [SerializeField] private Spline _spline;
    public Spline TrackSpline { get { return _spline; } set { _spline = value; } }

    public TrackController _controller = null;

    public int TrackPointCount;

    [SerializeField] private bool _loopTrack = false;

    public bool LoopTrack
    {
        get
        {
            return _loopTrack;
        }
        set
        {
            _loopTrack = value;
            Data.Zone = _loopTrack;
        }
    }

    public void OnValidate()
    {
        _spawner = _spawner != null ? _spawner : GetComponentInParent<SplineSpawner>();
        _controller = _controller != null ? _controller : GetComponent<TrackController>();
    }

    private void OnDrawGizmos()
    {
        if (Event.current.shift)
        {
            Plane p = new Plane();
            Gizmos.color = Color.yellow;
            p.SetNormalAndPosition(Camera.current.transform.forward, Camera.current.transform.position);
            if(Data != null && Data.CheckPointsPositions != null)
                for (int i = 0; i < Data.CheckPointsPositions.Count; i++)
                {
                    // Expects CheckPointsRotations to have at least as many entries as
                    // CheckPointsPositions; the cube is drawn at twice the size multiplier.
                    Matrix4x4 mtx = Matrix4x4.TRS(Data.CheckPointsPositions[i], Data.CheckPointsRotations[i], Vector3.one * (GetSizeMultiplier(Data.CheckPointsPositions[i]) * 2f));
                    Gizmos.matrix = mtx;
                    Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
                }
        }
    }
    /// <summary>
    /// Keeps the gizmo a steady size on screen. In perspective it scales with the depth along the
    /// camera's forward axis, so a point 100 units in front gives 0.75. In orthographic view it
    /// scales with orthographicSize, so a size of 10 gives 0.1875.
    /// </summary>
    private float GetSizeMultiplier(Vector3 position)
    {
        if (!Camera.current.orthographic)
        {
            Plane p = new Plane();
            float dist = 0f;
            p.SetNormalAndPosition(Camera.current.transform.forward, Camera.current.transform.position);
            p.Raycast(new Ray(position, Camera.current.transform.forward), out dist);
            return dist * 0.0075f;
        }
        else
            return Camera.current.orthographicSize * 0.01875f;
    }

    public void UpdatePool()
    {
        _trackPointPool = ObjectsPool.Instance.pools[TrackPointObjectId];
        _checkPointPool = ObjectsPool.Instance.pools[CheckPointObjectId];
    }

    private void UpdatePoints()
    {
        Data.TrackPointsSpawnPoints.Clear();
        Data.CheckPointsSpawnPoints.Clear();
        Data.TrackPointsPositions.Clear();
        Data.TrackPointsRotations.Clear();
        Data.CheckPointsPositions.Clear();
        Data.CheckPointsRotations.Clear();
        Data.CheckPointsParts.Clear();

        // Turns the world-space start gap into a normalized spline offset, so a spline 100 units
        // long with no vision offset gives 0.00001.
        FirstPointOffset = (0.001f + VisionSplineOffset) / _spline.WorldLength;

        Data.StartPoint = TrackSpline.GetPositionOnSpline(0f);
        Data.StartPointForward = TrackSpline.GetOrientationOnSpline(0f) * Vector3.forward;
        if (TrackPointCount > 0)
        {
            float endOffset;
            float splineOffset;
            if (Data.Zone)
            {
                // For a loop, points are spaced 1/N apart and the end limit stops one step before
                // wrapping back to the start. With N = 4 and a start near 0, the offsets are 0,
                // 0.25, 0.5 and 0.75.
                endOffset = -FirstPointOffset;
                splineOffset = 1f / (TrackPointCount);
                endOffset += splineOffset;
            }
            else
            {
                // For an open track, the N points span from FirstPointOffset to 1 -
                // LastPointOffset, so there are N - 1 gaps. With N = 3, a start of 0 and
                // LastPointOffset 0.01, the offsets are 0, 0.495 and 0.99.
                float len = FirstPointOffset + LastPointOffset;
                endOffset = LastPointOffset;
                splineOffset = (1f - len) / (TrackPointCount - 1);
            }
            int curCheckPoint = 0;
            int curCheckPointPart = 0;
            for (float offset = FirstPointOffset; offset < 1.00001f - endOffset; offset += splineOffset)
            {
                // Wraps offsets that pass the end of the spline back to its start before sampling;
                // the raw offset is what is stored.
                float point = offset >= 1.00001f ? offset - 1.00001f : offset;
                // CheckPoints holds indices into the combined run of all points, so each index
                // turns one slot into a checkpoint instead of a track point.
                if (Data.CheckPoints.Contains(curCheckPoint))
                {
                    Data.CheckPointsPositions.Add(_spline.GetPositionOnSpline(point));
                    Data.CheckPointsRotations.Add(_spline.GetOrientationOnSpline(point));
                    Data.CheckPointsSpawnPoints.Add(offset);
                    Data.CheckPointsParts.Add(curCheckPointPart);
                    // Set to -1 so the increment below brings it to 0. Each checkpoint's part
                    // therefore counts the track points since the previous checkpoint. With
                    // checkpoints {0, 3}, the parts are 0 and 2.
                    curCheckPointPart = -1;
                }
                else
                {
                    Data.TrackPointsPositions.Add(_spline.GetPositionOnSpline(point));
                    Data.TrackPointsRotations.Add(_spline.GetOrientationOnSpline(point));
                    Data.TrackPointsSpawnPoints.Add(offset);
                }
                curCheckPoint++;
                curCheckPointPart++;
            }
        }
    }
    public void ClearPoints()
    {
        PointsHided = true;
        // Unlike HidePoints, this destroys the pooled objects rather than only hiding them.
        TrackPointPool.ClearAndDestroy();
        CheckPointPool.ClearAndDestroy();
    }
    public void HidePoints()
    {
        PointsHided = true;
        UpdateView();
    }
    public void ShowPoints()
    {
        PointsHided = false;
        UpdateView();
    }
    public void UpdateView()
    {
        // Makes sure Data exists before the pool resets and spline sampling below use it.
        Data = Data ?? new TrackModelData();
        TrackPointPool.Reset(false);
        CheckPointPool.Reset(false);
        if (Application.isPlaying)
        {
        }
        else
        {
            if (TrackSpline != null)
            {
                UpdatePoints();
                // Both lists go through the spawner's BakePointsToWorld before Data.Length is
                // recorded and objects are spawned from them.
                _spawner.BakePointsToWorld(Data.TrackPointsPositions, Data.TrackPointsRotations);
                _spawner.BakePointsToWorld(Data.CheckPointsPositions, Data.CheckPointsRotations);
                Data.Length = TrackSpline.Length;
            }
            if (PointsHided)
            {
                TrackPointsObjects.Clear();
                CheckPointsObjects.Clear();
            }
            else
            {
                TrackPointsObjects = _spawner.Spawn(TrackPointPool, Data.TrackPointsPositions, Data.TrackPointsRotations);
                CheckPointsObjects = _spawner.Spawn(CheckPointPool, Data.CheckPointsPositions, Data.CheckPointsRotations);
            }
            // Runs last, so the controller sees the object lists that were just rebuilt or
            // cleared.
            _controller.Init();
        }
    }
    public void Disable()
    {
        TrackPointPool.Reset(false);
        CheckPointPool.Reset(false);
        CheckPointsObjects.Clear();
        TrackPointsObjects.Clear();
    }
    public void Enable()
    {
        UpdateView();
    }
    public TrackModelData SaveData()
    {
        // Returns the live Data instance rather than a copy, so later changes to the model show up
        // in it.
        return Data;
    }

    public void LoadData(TrackModelData data)
    {
        Data = data;
        // A positive value means the spline has more nodes than the save, so trailing nodes are
        // removed and destroyed. Otherwise nodes are added until the counts match.
        var difference = TrackSpline.splineNodesArray.Count - Data.SplineNodePositionsArray.Length;

        if (difference > 0)
            for (int i = 0; i < difference; i++)
            {
                var go = TrackSpline.splineNodesArray[TrackSpline.splineNodesArray.Count - 1].gameObject;
                TrackSpline.RemoveSplineNode(go);
                DestroyImmediate(go);
            }
        else
            for (int i = 0; i < Mathf.Abs(difference); i++)
            {
                TrackSpline.AddSplineNode();
            }

        for (int i = 0; i < TrackSpline.splineNodesArray.Count; i++)
        {
            TrackSpline.splineNodesArray[i].Position = Data.SplineNodePositionsArray[i];
            // SplineNodeRotationsArray must be at least as long as SplineNodePositionsArray.
            TrackSpline.splineNodesArray[i].Rotation = Data.SplineNodeRotationsArray[i];
        }

        // The LoopTrack setter also writes Zone back into Data, which here is the same value.
        LoopTrack = Data.Zone;
        TrackSpline.autoClose = Data.Zone;
        TrackSpline.UpdateSpline();
        TrackPointCount = data.TrackPointsPositions.Count + data.CheckPointsPositions.Count;

        if (data.CheckPoints.Count == 0 && TrackPointCount > 0)
        {
            if (!Data.Zone)
            {
                // With no checkpoints saved, every saved position is a track point, so this index
                // is the last point on an open track.
                data.CheckPoints.Add(data.TrackPointsPositions.Count - 1);
            }
            else
            {
                // On a loop, the points are split into quarters. With 10 points, step is 2 and the
                // checkpoints are 0, 2, 4 and 9. With 3 or fewer points, every point becomes a
                // checkpoint.
                var step = data.TrackPointsPositions.Count / 4;
                if (data.TrackPointsPositions.Count > 3)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        data.CheckPoints.Add(i * step);
                    }
                    data.CheckPoints.Add(data.TrackPointsPositions.Count - 1);
                }
                else
                {
                    for (int i = 0; i < data.TrackPointsPositions.Count; i++)
                    {
                        data.CheckPoints.Add(i);
                    }
                }
            }
        }

        // In the editor this recomputes the positions, so newly picked checkpoints replace track
        // points at those slots.
        UpdateView();
    }
}

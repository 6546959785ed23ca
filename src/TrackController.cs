/*
 * Turns the model's stored point data into track point and checkpoint lists and follows each track
 * user's progress along the spline. Init must run before UpdatePosition: it rebuilds the lists,
 * takes users from the pool named "TrackUser", binds each user's vision to the spline and points,
 * and resets their lap state. For each position report, UpdatePosition finds the user's spline
 * parameter in a window just ahead of the last one. It then collects every point passed while the
 * user moves roughly along the track, and notifies the user's listeners and vision. On a looping
 * track, crossing the seam refills the user's lap; on an open track, reaching the last checkpoint
 * in play mode raises the finish event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Torvivio.Gameplay.Track;

[ExecuteInEditMode]
public class TrackController : MonoBehaviour
{
    private Pool _userPool;
    public Transform _userObjectRoot;
    private List<TrackUserData> _trackUsers = new List<TrackUserData>();
    /// <summary>
    /// Distance between the last reported position and its closest spline point; every
    /// UpdatePosition call overwrites it, for any user, and it is passed on as the collect
    /// distance.
    /// </summary>
    [System.NonSerialized] public float error;

    /// <summary>
    /// Init rebuilds this list from the model data; the list index equals each point's Index, and
    /// the vision caches are paired by the same index.
    /// </summary>
    [System.NonSerialized] public List<TrackPoint> TrackPoints = new List<TrackPoint>();
    [System.NonSerialized] public List<TrackPoint> CheckPoints = new List<TrackPoint>();

    public float SplineRange = 10;

    /// <summary>
    /// Number of users taken from the pool by the last Init; loops over _trackUsers only go this
    /// far.
    /// </summary>
    private int _activeUsers;
    private bool _isInitialized;

    [SerializeField] private SplineSpawner _spawner;
    [SerializeField] private TrackManager _manager;
    [SerializeField] private TrackModel _model;

    public TrackModelData OriginalData;

    private void FinishTrack(TrackUserData user)
    {
        for (int i = 0; i < user.EventListeners.Count; i++)
        {
            user.EventListeners[i].TrackFinishedEventHandler();
        }
    }

    public bool LoopTrack { get { return _model.LoopTrack; } }

    public Spline TrackSpline
    {
        get { return Model.TrackSpline; }
        set { Model.TrackSpline = value; }
    }

    public TrackModel Model { get { return _model; } }

    public int CheckPointsCount { get { return Model.Data.CheckPoints.Count; } }

    public Vector3 StartPointForward { get { return OriginalData.StartPointForward; } }

    public Vector3 StartPoint { get { return OriginalData.StartPoint; } }

    private void Awake()
    {
    }

    /// <summary>
    /// Fills only references that are unset: the spawner and manager from parent objects, the model
    /// from this object.
    /// </summary>
    public void OnValidate()
    {
        _spawner = _spawner != null ? _spawner : GetComponentInParent<SplineSpawner>();
        _manager = _manager != null ? _manager : GetComponentInParent<TrackManager>();
        _model = _model != null ? _model : GetComponent<TrackModel>();
    }

    /// <summary>
    /// Reuses the user count from the previous Init; before any Init that count is 0, so no users
    /// are created.
    /// </summary>
    public void Init()
    {
        Init(_activeUsers);
    }

    public void Init(int userCount)
    {
        TrackPoints.Clear();
        CheckPoints.Clear();

        System.Func<TrackPoint> CreateTrackPoint = () =>
        {
            var point = new TrackPoint();
            TrackPoints.Add(point);
            return point;
        };

        // Each index gets a point whose position, rotation and spline parameter come from the same
        // index of the model's parallel lists, so those lists must be at least as long as the
        // positions list.
        for (int i = 0; i < _model.Data.TrackPointsPositions.Count; i++)
        {
            var point = i < TrackPoints.Count ? TrackPoints[i] : CreateTrackPoint();

            point.Index = i;
            point.ObjectPosition = _model.Data.TrackPointsPositions[i];
            point.ObjectRotation = _model.Data.TrackPointsRotations[i];
            point.SplinePosition = _model.Data.TrackPointsSpawnPoints[i];
        }

        System.Func<TrackPoint> CreateCheckPoint = () =>
        {
            var point = new TrackPoint();
            CheckPoints.Add(point);
            return point;
        };

        for (int i = 0; i < _model.Data.CheckPointsPositions.Count; i++)
        {
            var point = i < CheckPoints.Count ? CheckPoints[i] : CreateCheckPoint();
            point.Index = i;
            point.ObjectPosition = _model.Data.CheckPointsPositions[i];
            point.ObjectRotation = _model.Data.CheckPointsRotations[i];
            point.SplinePosition = _model.Data.CheckPointsSpawnPoints[i];
        }
        // Users come from the pool named "TrackUser", which is reset before new users are taken.
        _userPool = Singleton<ObjectsPool>.Instance.pools.Where(pool => pool.poolName == "TrackUser").FirstOrDefault();


        _trackUsers.Clear();
        _userPool.Reset(true);
        _activeUsers = userCount;
        for (int i = 0; i < _activeUsers; i++)
        {
            // Each user's vision is bound only after TrackPoints and CheckPoints are filled,
            // because SetSpline sizes its caches from them. Ids start at 1, while _trackUsers and
            // UpdatePosition use 0-based indices.
            var user = _userPool.GetItem();
            user.gameObject.SetActive(true);
            user.transform.parent = _userObjectRoot;

            var data = user.GetComponent<TrackUserData>();
            data.Vision.SetSpline(TrackSpline, _model, this);
            data.SetId(i + 1);

            _trackUsers.Add(data);
        }

        // Clears each user's spline position and lock and fills their remaining points.
        Reset();
    }

    private GameObject CopyObject(GameObject obj)
    {
        GameObject copy = Instantiate(obj, obj.transform.parent, true) as GameObject;
        return copy;
    }

    /// <summary>
    /// Returns the stored part count for a checkpoint; past the end, zone tracks use the first
    /// entry and all other tracks get 0.
    /// </summary>
    public int GetTrackPoints(int checkPointIndex)
    {
        if (checkPointIndex < Model.Data.CheckPointsParts.Count)
        {
            return Model.Data.CheckPointsParts[checkPointIndex];
        }
        else if (Model.Data.Zone)
        {
            return Model.Data.CheckPointsParts[0];
        }

        return 0;
    }

    /// <summary>
    /// Spline distance covered since the previous checkpoint: with spawn points 0.2 and 0.5 on a
    /// spline 1000 long, index 1 gives 300 and index 0 gives 200, the distance from the start.
    /// Out-of-range indices also use the first checkpoint.
    /// </summary>
    public float GetTrackDistance(int checkPointIndex)
    {
        float length = TrackSpline.Length;
        float difference = 0;

        if (checkPointIndex > 0 && checkPointIndex < Model.Data.CheckPointsSpawnPoints.Count)
        {
            difference = Model.Data.CheckPointsSpawnPoints[checkPointIndex] - Model.Data.CheckPointsSpawnPoints[checkPointIndex - 1];
        }
        else
        {
            difference = Model.Data.CheckPointsSpawnPoints[0];
        }
        return difference * length;
    }

    /// <summary>
    /// Falls back like GetTrackPoints: zone tracks get the first position, all others get
    /// Vector3.zero.
    /// </summary>
    public Vector3 GetCheckPointPosition(int checkPointIndex)
    {
        if (checkPointIndex < Model.Data.CheckPointsPositions.Count)
        {
            return Model.Data.CheckPointsPositions[checkPointIndex];
        }
        else if (Model.Data.Zone)
        {
            return Model.Data.CheckPointsPositions[0];
        }
        return Vector3.zero;
    }

    public void NextLap()
    {
        for (int i = 0; i < _activeUsers; i++)
        {
            RefillUserLap(_trackUsers[i]);
        }
    }

    /// <summary>
    /// Makes every point and checkpoint collectible again and zeroes the scores; LeftPoints takes
    /// the order of TrackPoints.
    /// </summary>
    private void RefillUserLap(TrackUserData userData)
    {
        userData.LeftPoints.Clear();
        userData.LeftPoints.AddRange(TrackPoints);

        userData.LeftCheckPoints.Clear();
        userData.LeftCheckPoints.AddRange(CheckPoints);

        userData.CollectedPoints.Clear();

        if (userData.TrackScores != null)
        {
            for (int j = 0; j < userData.TrackScores.Length; j++)
            {
                userData.TrackScores[j] = 0;
            }
        }
    }

    internal void Reset()
    {
        for (int i = 0; i < _activeUsers; i++)
        {
            var userData = _trackUsers[i];
            userData.LastSplinePosition = 0;
            userData.Locked = false;
            RefillUserLap(userData);
        }
    }

    public void UpdatePosition(int userId, Vector3 position, Vector3 velocity)
    {
        // Out-of-range, missing or locked users are ignored entirely, including the vision fade
        // update at the end.
        if (_activeUsers <= userId || _trackUsers[userId] == null || _trackUsers[userId].Locked) return; // check for active tracks

        var userData = _trackUsers[userId];
        var vision = userData.Vision;

        float minRange = vision.VisionRange;
        float splineLength = TrackSpline.Length;
        // Length of the search window as a spline fraction; a zero-length spline uses the whole
        // spline.
        float ratio = splineLength > 0 ? minRange / splineLength : 1;

        float oldSplinePosition = userData
                .LastSplinePosition;
        // End of the search window: 0.30 plus 0.05 gives 0.35. On an open track the end is clamped
        // to 1; on a loop past the seam it wraps, so 0.98 + 0.05 gives 0.03.
        float closetPoint = LoopTrack && userData.LastSplinePosition + ratio > 1 ? userData.LastSplinePosition + ratio - 1 : Mathf.Clamp01(userData.LastSplinePosition + ratio);
        float lastSplinePosition = 0;

        // Across the seam the search is split in two. The first part is used unless it lands at
        // the very end (0.999 or more), in which case the result from the start of the spline is
        // taken.
        if (LoopTrack && userData.LastSplinePosition + ratio > 1)
        {
            float firstPart = TrackSpline.GetClosestPointParam(position, 5, oldSplinePosition, 1);
            float secondPart = TrackSpline.GetClosestPointParam(position, 5, 0, userData.LastSplinePosition + ratio - 1);

            lastSplinePosition = firstPart < 0.999f ? firstPart : secondPart;
        }
        else
            lastSplinePosition = TrackSpline.GetClosestPointParam(position, 3, oldSplinePosition, closetPoint, 0.5f);

        error = Vector3.Distance(TrackSpline.GetPositionOnSpline(lastSplinePosition), position);
        Quaternion splineOrientation = TrackSpline.GetOrientationOnSpline(lastSplinePosition);

        // Progress is accepted only when the user moves within 60 degrees of the spline direction,
        // so nothing is collected while travelling the wrong way.
        float angle = Vector3.Angle(velocity.normalized, splineOrientation * Vector3.forward);

        if (angle < 60)
        {
            // SplineOffset converted to a spline fraction; points count as reached this far ahead
            // of the user.
            float offset = vision.SplineOffset / splineLength;

            // On a loop, a smaller parameter than last time means the user crossed the seam, so
            // the lap is refilled before anything is collected.
            if (LoopTrack && lastSplinePosition < userData.LastSplinePosition)
            {
                RefillUserLap(userData);
            }

            userData.LastSplinePosition = lastSplinePosition;

            for (int i = 0; i < userData.LeftPoints.Count; i++)
            {
                // Stops at the first point past the window end, which relies on LeftPoints being
                // ordered by spline parameter.
                if (userData.LeftPoints[i].SplinePosition > userData.LastSplinePosition + ratio) break;

                if (userData.LastSplinePosition + offset >= userData.LeftPoints[i].SplinePosition)
                {
                    // Collect removes the point from LeftPoints during this loop, so the index
                    // is stepped back to visit the next element.
                    Collect(userData, userData.LeftPoints[i], error);
                    i--;
                }
            }

            for (int i = 0; i < userData.LeftCheckPoints.Count; i++)
            {
                if (userData.LeftCheckPoints[i].SplinePosition > userData.LastSplinePosition + ratio) break;

                // Unlike the track points above, checkpoints need the user strictly past them;
                // CheckPointAchieved removes the entry, hence the step back.
                if (userData.LastSplinePosition + offset > userData.LeftCheckPoints[i].SplinePosition)
                {
                    CheckPointAchieved(userData, userData.LeftCheckPoints[i], error);
                    i--;
                }
            }

            // The vision here always looks ahead only, and listeners get the position in spline
            // length units.
            vision.UpdatePosition(userData.LeftCheckPoints, userData.LastSplinePosition, false);

            for (int i = 0; i < userData.EventListeners.Count; i++)
            {
                userData.EventListeners[i].PositionChangedEventHandler(userData.LastSplinePosition * splineLength);
            }
        }

        // Collected points keep fading even when the angle check rejects progress.
        vision.UpdateVision(1);
    }

    /// <summary>
    /// The checkpoint index is looked up only in play mode and is -1 otherwise. The checkpoint also
    /// goes through Collect, so listeners get a track point reached event before the checkpoint
    /// event.
    /// </summary>
    private void CheckPointAchieved(TrackUserData userData, TrackPoint point, float collectDistance)
    {
        int index = -1;

        if (Application.isPlaying)
        {
            index = CheckPoints.IndexOf(point);
        }

        userData.LeftCheckPoints.Remove(point);
        Collect(userData, point, collectDistance);

        for (int i = 0; i < userData.EventListeners.Count; i++)
        {
            userData.EventListeners[i].CheckPointReachedEventHandler(index);
        }

        // Only an open track finishes, and only at its last checkpoint.
        if (index == CheckPoints.Count - 1 && !LoopTrack)
        {
            FinishTrack(userData);
        }
    }

    /// <summary>
    /// Listeners are notified before the point moves from LeftPoints to CollectedPoints.
    /// </summary>
    private void Collect(TrackUserData userData, TrackPoint point, float collectDistance)
    {
        for (int i = 0; i < userData.EventListeners.Count; i++)
        {
            userData.EventListeners[i].TrackPointReachedEventHanlder(point, collectDistance);
        }
        userData.LeftPoints.Remove(point);
        userData.CollectedPoints.Add(point);
    }

    public void AddUserDataListener(int userId, TrackUserEventListneer listener)
    {
        _trackUsers[userId].EventListeners.Add(listener);
    }

    /// <summary>
    /// Model data plus the spline's node positions and rotations, in node order.
    /// </summary>
    public TrackModelData SaveTrack()
    {
        var data = _model.SaveData();

        data.SplineNodePositionsArray = TrackSpline.splineNodesArray.Select(a => a.Position).ToArray();
        data.SplineNodeRotationsArray = TrackSpline.splineNodesArray.Select(a => a.Rotation).ToArray();

        return data;
    }

    public void ResetTrack()
    {
        SetTrack(OriginalData);
    }

    public void CleanTrack()
    {
        if (_userPool != null)
            _userPool.Reset(true);
    }

    /// <summary>
    /// Stores the data as the new OriginalData, which ResetTrack reloads; only Init builds
    /// TrackPoints and CheckPoints.
    /// </summary>
    public void SetTrack(TrackModelData trackModelData)
    {
        OriginalData = trackModelData;
        _model.LoadData(OriginalData);
    }

    public Gameplay.PointsCollector GetuserScoreBoard(int id)
    {
        // Returns null for ids past the end of the user list.
        return _trackUsers.Count > id ? _trackUsers[id].GetComponent<Gameplay.PointsCollector>() : null;
    }

    /// <summary>
    /// UpdatePosition skips a locked user until UnlockPlayer or Reset clears the lock.
    /// </summary>
    public void LockPlayer(int playerID)
    {
        _trackUsers[playerID].Locked = true;
    }

    public void UnlockPlayer(int playerID)
    {
        _trackUsers[playerID].Locked = false;
    }

    /// <summary>
    /// Reverses the default comparison, which gives descending order.
    /// </summary>
    class DescComparer<T> : System.Collections.Generic.IComparer<T>
    {
        public int Compare(T x, T y)
        {
            return System.Collections.Generic.Comparer<T>.Default.Compare(y, x);
        }
    }
}

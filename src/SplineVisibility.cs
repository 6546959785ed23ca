/*
 * Shows and fades the track points and checkpoint markers near one user's position on a spline. It
 * spawns them from the model's pools when they come within vision range and returns them when they
 * leave it. SetSpline must run first: it binds the spline, model and controller and builds one
 * render record per controller track point and checkpoint, paired by list index. Each
 * UpdatePosition call recomputes every uncollected track point's alpha from its distance ahead and
 * shows the nearest checkpoint still ahead. TrackPointReachedEventHanlder marks a reached point
 * collected and queues it. UpdateVision then fades queued points out over time and despawns faded
 * checkpoints.
 */
using System.Collections.Generic;
using UnityEngine;
using Torvivio.Gameplay.Track;

[RequireComponent(typeof(SplineSpawner))]
[ExecuteInEditMode]
public class SplineVisibility : MonoBehaviour, TrackUserEventListneer
{
    /// <summary>
    /// Current spline parameter of the user, as a 0–1 fraction of the spline length; written by
    /// UpdatePosition and drawn by OnDrawGizmos.
    /// </summary>
    public float SplinePosition;
    /// <summary>
    /// Distance over which points fade in, in the same units as SelectedSpline.Length; it is
    /// divided by that length before being compared with spline fractions.
    /// </summary>
    public float VisionRange;
    public float VisionMargin;
    public Spline SelectedSpline;

    /// <summary>
    /// The curve maps the fade timer, clamped to 0–1, to a blend value, and alpha is 1 minus that
    /// value, so a curve rising from 0 to 1 fades a collected point from opaque to transparent.
    /// </summary>
    [Header("Collect Tween Settings")]
    public AnimationCurve _targetCurve;

    /// <summary>
    /// Collected points that are still fading; UpdatePosition skips track points listed here so the
    /// fade alpha is not overwritten.
    /// </summary>
    private List<TrackPointRender> _animatePoints = new List<TrackPointRender>();
    /// <summary>
    /// Scratch list of points to drop from _animatePoints; it is filled during the fade loop and
    /// emptied afterwards, so _animatePoints is never changed while it is being iterated.
    /// </summary>
    private List<TrackPointRender> _pointsCollected = new List<TrackPointRender>();
    public bool _lookBehind;

    public float AlphaValue = 1;
    public Color ActiveColor = Color.cyan;

    /// <summary>
    /// Indexed like _controller.TrackPoints, so entry i always renders TrackPoints[i]; entries are
    /// reused across spawns and only their Object changes.
    /// </summary>
    private TrackPointRender[] _trackPointsCache;
    /// <summary>
    /// Indexed like _controller.CheckPoints; UpdatePosition looks entries up by TrackPoint.Index.
    /// </summary>
    private TrackPointRender[] _checkPointsCache;

    private SplineSpawner _spawner;
    private TrackModel _model;
    private TrackController _controller;
    /// <summary>
    /// Lower bound on the fade speed multiplier in UpdatePoint; with the default 2 the timer grows
    /// at least 2 per second, so a fade takes at most half a second.
    /// </summary>
    public float minBlendSpeed = 2;
    public float MaxScale = 1.75f;
    /// <summary>
    /// Lead before a point counts as reached; TrackController divides it by the spline length to
    /// get a spline fraction.
    /// </summary>
    public float SplineOffset = 0.005f;

    public SplineSpawner Spawner
    {
        get
        {
            return _spawner;
        }
    }

    public TrackModel Model
    {
        get { return _model; }
    }

    public TrackController Controller
    {
        get { return _controller; }
    }

    /// <summary>
    /// RequireComponent guarantees a SplineSpawner on this object, so _spawner is set before any
    /// spawn call.
    /// </summary>
    public void Awake()
    {
        _spawner = GetComponent<SplineSpawner>();
    }

    /// <summary>
    /// Advances the fade of every collected point, then removes finished or object-less entries in
    /// a second pass. Finished checkpoints are despawned here, while finished track points keep
    /// their object until UpdatePosition finds them out of range.
    /// </summary>
    public void UpdateVision(float spped)
    {
        for (int i = 0; i < _animatePoints.Count; i++)
        {
            // A point whose object is already gone is dropped without fading.
            if (_animatePoints[i].Object == null)
            {
                _pointsCollected.Add(_animatePoints[i]);
                continue;
            }
            UpdatePoint(_animatePoints[i], 1);
        }

        for (int i = 0; i < _pointsCollected.Count; i++)
        {
            var point = _pointsCollected[i];
            _animatePoints.Remove(point);
            // Checkpoint records are recognised by their TrackPoint being in the controller's
            // checkpoint list, and only these are returned to the pool here.
            if (_controller.CheckPoints.Contains(point.Point))
            {
                DespawnCheckPoint(point);
            }
        }
        _pointsCollected.Clear();
    }

    private void UpdatePoint(TrackPointRender point, float speed)
    {
        // Example: UpdateVision passes 1, which is below the default minBlendSpeed of 2, so the
        // timer grows by 2 per second and reaches 1 after 0.5 s.
        float blend = speed < minBlendSpeed ? minBlendSpeed : speed;
        point.BlendTimer += Time.deltaTime * blend;

        // The timer is clamped so the curve is sampled only within 0–1, even when the timer
        // overshoots on the last frame.
        var value = _targetCurve.Evaluate(Mathf.Clamp01(point.BlendTimer));
        UpdateColorAlpha(point.Renderer, Mathf.Lerp(1, 0, value));

        // Queued for removal on the frame the timer reaches 1; UpdateVision removes it after its
        // loop.
        if (point.BlendTimer >= 1)
            _pointsCollected.Add(point);
    }

    public void Init()
    {
        ActiveColor = Color.cyan;
        ResetColor();
    }

    /// <summary>
    /// Must be called after the controller has filled TrackPoints and CheckPoints, because both
    /// caches are sized and paired from those lists.
    /// </summary>
    public void SetSpline(Spline spline, TrackModel model, TrackController controller)
    {
        SelectedSpline = spline;
        _model = model;
        _controller = controller;

        _trackPointsCache = new TrackPointRender[_controller.TrackPoints.Count];
        for (int i = 0; i < _trackPointsCache.Length; i++)
        {
            _trackPointsCache[i] = new TrackPointRender();
            _trackPointsCache[i].Point = _controller.TrackPoints[i];
        }
        _checkPointsCache = new TrackPointRender[_controller.CheckPoints.Count];

        for (int i = 0; i < _checkPointsCache.Length; i++)
        {
            _checkPointsCache[i] = new TrackPointRender();
            _checkPointsCache[i].Point = _controller.CheckPoints[i];
        }
    }

    public void UpdatePosition(List<TrackPoint> leftCheckPoints, float splineParam, bool lookBehind)
    {
        SplinePosition = splineParam;
        _lookBehind = lookBehind;
        // Outside play mode only the position fields change, so nothing is spawned in the editor.
        if (Application.isPlaying) UpdatePosition(leftCheckPoints);
    }

    public void UpdatePosition(List<TrackPoint> leftCheckPoints)
    {
        // Nothing happens until SetSpline has supplied a model.
        if (_model != null)
        {
            for (int i = 0; i < _controller.TrackPoints.Count; i++)
            {
                if (_animatePoints.Contains(_trackPointsCache[i])) continue; // skip collecting points

                // Vision range as a spline fraction; for example, 50 / 1000 = 0.05.
                float visionDistance = VisionRange / SelectedSpline.Length;
                float diff = 0;
                // When the vision window runs past the end of a looping spline, points at or
                // behind the user are measured as lying ahead across the seam: at position 0.97, a
                // point at 0.01 gets diff 1 − 0.97 + 0.01 = 0.04.
                if (_controller.LoopTrack && SplinePosition + visionDistance > 1)
                {
                    if (_model.Data.TrackPointsSpawnPoints[i] > SplinePosition)
                        diff = _model.Data.TrackPointsSpawnPoints[i] - SplinePosition;
                    else
                        diff = 1 - SplinePosition + _model.Data.TrackPointsSpawnPoints[i];
                }
                else
                {
                    diff = _model.Data.TrackPointsSpawnPoints[i] - SplinePosition;
                }
                float diffInMeters = diff * SelectedSpline.Length;
                float visiblityRatio = diffInMeters / VisionRange;
                // Ahead-only mode maps points behind the user to 1, which makes ratio 0 and hides
                // them; lookBehind treats distances in either direction the same.
                visiblityRatio = _lookBehind ? Mathf.Abs(visiblityRatio) : visiblityRatio < 0 ? 1 : visiblityRatio;

                // Alpha eases from 1 at the user to 0 at the edge of the range: 25 ahead with a
                // range of 50 gives 0.5, sin(π/4) ≈ 0.71 and alpha ≈ 0.29, while anything at or
                // beyond the range gives 0.
                float ratio = 1 - Mathf.Sin(Mathf.Clamp(visiblityRatio, 0, 1) * Mathf.PI / 2);
                // The 0.001 threshold separates three cases: spawn when a point becomes visible,
                // despawn when it is out of range, and otherwise just refresh its alpha.
                if (_trackPointsCache[i].Object == null && ratio >= 0.001f)
                {
                    // spawn track point
                    var splinePoint = _controller.TrackPoints[i];
                    var trackPointRender = _trackPointsCache[i];

                    trackPointRender.Object = SpawnTrackPoint(_controller.TrackPoints[i], true);
                    trackPointRender.Renderer = trackPointRender.Object.GetComponentInChildren<MeshRenderer>();
                    trackPointRender.Color = Color.cyan;

                    SetColor(trackPointRender.Renderer, trackPointRender.Color);
                    UpdateColorAlpha(trackPointRender.Renderer, ratio);
                }
                else if (_trackPointsCache[i].Object != null && ratio < 0.001f)
                {
                    // despawn track point
                    var splinePoint = _controller.TrackPoints[i];
                    var trackPointRender = _trackPointsCache[i];

                    // The record is reset so the same cache entry can spawn a fresh object later;
                    // clearing Collected lets distance-based alpha apply to it again.
                    DespawnTrackPoint(trackPointRender.Object, true);
                    trackPointRender.Object.transform.localScale = Vector3.one;
                    trackPointRender.BlendTimer = 0;
                    trackPointRender.Object = null;
                    trackPointRender.Collected = false;
                    
                }
                else if(!_trackPointsCache[i].Collected && ratio >= 0.001f)
                {
                    // Collected points keep the alpha set by the fade instead of the
                    // distance-based one.
                    UpdateColorAlpha(_trackPointsCache[i].Renderer, ratio);
                }
            }
                
            // update check point
            float minDistance = float.MaxValue;
            // prevPoint holds whichever candidate was nearest just before minPoint replaced it, in
            // list order; it is not guaranteed to be the second nearest.
            TrackPointRender minPoint = null;
            TrackPointRender prevPoint = null;
            for (int i = 0; i < leftCheckPoints.Count; i++)
            {
                float visionDistance = VisionRange / SelectedSpline.Length;
                float diff = 0;

                float checkPointDistance = _model.Data.CheckPointsSpawnPoints[leftCheckPoints[i].Index];
                // Spawn parameters above 1 are wrapped back into 0–1, so 1.02 becomes 0.02.
                checkPointDistance = checkPointDistance > 1 ? checkPointDistance - 1 : checkPointDistance;
                if (_controller.LoopTrack && SplinePosition + visionDistance > 1)
                {
                    if (checkPointDistance > SplinePosition)
                    {
                        // This branch measures the distance from the user, like the track-point
                        // branch.
                        diff = checkPointDistance - SplinePosition;
                    }
                    else
                    {
                        diff = 1 - SplinePosition + checkPointDistance;
                    }
                }
                else
                {
                    diff = checkPointDistance - SplinePosition;
                }

                float diffInMeters = diff * SelectedSpline.Length;
                float visiblityRatio = diffInMeters / VisionRange;
                // Only checkpoints strictly ahead of the user are candidates.
                if (visiblityRatio > 0)
                {
                    if (diffInMeters < minDistance)
                    {
                        minDistance = diffInMeters;

                        prevPoint = minPoint;
                        // The cache entry is chosen by the checkpoint's Index, and its Point is
                        // reassigned to the list entry.
                        minPoint = _checkPointsCache[leftCheckPoints[i].Index];
                        minPoint.Point = leftCheckPoints[i];
                    }
                }
            }

            // If the nearest checkpoint is still fading after being reached, the earlier candidate
            // is shown instead; with no candidate ahead, the first cached checkpoint is shown.
            if (_animatePoints.Contains(minPoint) && prevPoint != null)
            {
                SetCheckPoint(prevPoint);
            }
            else if (minPoint != null)
            {
                SetCheckPoint(minPoint);
            }
            else
            {
                SetCheckPoint(_checkPointsCache[0]);
            }
        }
    }

    private void SetCheckPoint(TrackPointRender pointRender)
    {
        // Spawns only when the record has no object, so calling this every frame keeps a single
        // marker per checkpoint.
        if (pointRender.Object == null)
        {
            pointRender.Object = SpawnTrackPoint(pointRender.Point, false);
            pointRender.Renderer = pointRender.Object.GetComponentInChildren<MeshRenderer>();
            pointRender.Color = Color.cyan;
            pointRender.IsVisible = true;

            SetColor(pointRender.Renderer, pointRender.Color);
            UpdateColorAlpha(pointRender.Renderer, 1);
        }
    }

    /// <summary>
    /// Returns the object to the checkpoint pool and clears the record so SetCheckPoint can spawn
    /// it again.
    /// </summary>
    private void DespawnCheckPoint(TrackPointRender point)
    {
        if (point != null && point.Object != null)
        {
            DespawnTrackPoint(point.Object, false);
            point.IsVisible = false;
            point.Object.transform.localScale = Vector3.one;
            point.BlendTimer = 0;
            point.Object = null;
            point.Collected = false;
        }
    }

    /// <summary>
    /// The flag chooses the pool: true uses the model's track point pool and false its checkpoint
    /// pool. DespawnTrackPoint must get the same flag so each object goes back to the pool it came
    /// from.
    /// </summary>
    public GameObject SpawnTrackPoint(TrackPoint point, bool trackPoint)
    {
        var position = point.ObjectPosition;
        var rotation = point.ObjectRotation;

        return trackPoint
            ? _spawner.Spawn(_model.TrackPointPool, position, rotation)
            : _spawner.Spawn(_model.CheckPointPool, position, rotation);
    }

    public void DespawnTrackPoint(GameObject pointObject, bool trackPoint)
    {
        if (trackPoint)
        {
            _model.TrackPointPool.PushItem(pointObject);
        }
        else
        {
            _model.CheckPointPool.PushItem(pointObject);
        }
    }

    /// <summary>
    /// Acts only in play mode and only on points with a spawned object. Marking the point Collected
    /// stops UpdatePosition from overwriting its alpha, and the point's current Color is applied
    /// with the alpha kept before the fade starts.
    /// </summary>
    public void CollectPoint(TrackPointRender point)
    {
        if (Application.isPlaying)
        {
            if (point.Object == null) return;
            point.Collected = true;
            SetColor(point.Renderer, point.Color);
            _animatePoints.Add(point);
        }
    }

    /// <summary>
    /// Replaces only the alpha of the material's _TintColor and keeps its RGB.
    /// </summary>
    private void UpdateColorAlpha(MeshRenderer render, float ratio)
    {

        var color = render.material.GetColor("_TintColor");
        color.a = ratio;

        render.material.SetColor("_TintColor", color);
    }

    /// <summary>
    /// Clamps the ratio to 0–1 before storing it in AlphaValue, so 1.4 becomes 1 and -0.2 becomes
    /// 0.
    /// </summary>
    public void UpdateDistanceRatio(float ratio)
    {
        AlphaValue = Mathf.Clamp01(ratio);
        UpdateColorAlpha();
    }

    public void UpdateColorAlpha()
    {
    }

    /// <summary>
    /// Replaces the RGB of _TintColor but keeps its current alpha, so fading and recolouring can be
    /// applied in either order.
    /// </summary>
    public void SetColor(MeshRenderer render, Color newColor)
    {
        newColor.a = render.material.GetColor("_TintColor").a;
        render.material.SetColor("_TintColor", newColor);
    }

    public void ResetColor()
    {
    }


    /// <summary>
    /// Sets AlphaValue to 0 through UpdateDistanceRatio.
    /// </summary>
    public void Hide()
    {
        UpdateDistanceRatio(0);
    }

    /// <summary>
    /// Marks the current SplinePosition with a green sphere of radius 1, but only when the spline
    /// has nodes.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (SelectedSpline != null && SelectedSpline.splineNodesArray.Count > 0)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(SelectedSpline.GetPositionOnSpline(SplinePosition), 1);
        }
    }
    #region TrackUserEventListener
    public void CheckPointReachedEventHandler(int index)
    {
    }

    /// <summary>
    /// The controller raises this event for both kinds of point, so a point not found among the
    /// track points is looked up among the checkpoints. The point turns white and starts fading
    /// through CollectPoint, and checkpoints are despawned when UpdateVision ends their fade.
    /// </summary>
    public void TrackPointReachedEventHanlder(TrackPoint point, float collectDistance)
    {
        int indexTrack = _controller.TrackPoints.IndexOf(point);
        var pointRender = null as TrackPointRender;
        if (indexTrack == -1)
        {
            int indexCheckPoint = _controller.CheckPoints.IndexOf(point);
            pointRender = _checkPointsCache[indexCheckPoint];
        }
        else
        {
            pointRender = _trackPointsCache[indexTrack];
        }
        pointRender.Color = Color.white;
        CollectPoint(pointRender);
    }

    public void TrackFinishedEventHandler()
    {

    }

    public void PositionChangedEventHandler(float splineDistance)
    {

    }
    #endregion
}

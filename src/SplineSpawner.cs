/*
 * Snaps track points onto the ground below them and places pooled objects under this component.
 * BakePointsToWorld edits lists of positions and rotations in place, and AlignSpawnedToSurface
 * moves the track point objects. Both cast one ray down from above each point, then cast a ring of
 * rays around that hit and average their normals so the point follows the slope. Each point then
 * keeps its heading, with that averaged normal as its up. The Spawn overloads take items from a
 * Pool and parent them here, and OnDrawGizmos draws the ray samples that AlignSpawnedToSurface
 * leaves in _positions and _normals.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineSpawner : MonoBehaviour
{
    public GameObject ObjectPrefab;
    public GameObject CheckpointPrefab;
    /// <summary>
    /// The single-object Spawn applies this layer to the whole hierarchy, while the list Spawn sets
    /// it only on each root object.
    /// </summary>
    public int Layer;

    // instance count to spawn
    public int Count = 1;

    [SerializeField]
    public List<int> CheckPointsSpawnPoints = new List<int>();

    // checkpoints
    [SerializeField]
    List<GameObject> _checkPointInstances = new List<GameObject>();

    // instances
    [SerializeField]
    List<GameObject> _instances = new List<GameObject> ();

    // bezier position of spawned instances
    [SerializeField]
    List<float> _bezierPositions = new List<float>();

    // position in [0.0 - 1.0] of total path length
    [Range(0.0f, 1.0f)]
    public float BezierPoint;

    /// <summary>
    /// These return the live lists, so a caller that edits them changes this component's state.
    /// </summary>
    public List<GameObject> Instances
    {
        get { return _instances; }
    }

    public List<float> SplinePositions
    {
        get { return _bezierPositions; }
    }

    [Header("Objects Align Settings")]
    public float CheckSurfaceOffset = 2f;

    public bool SphereCheck;

    public float SphereRadius = 1f;

    /// <summary>
    /// A float used as a loop bound, so a fractional value rounds the ray count up, for example 4.5
    /// gives rays for y = 0 to 4.
    /// </summary>
    public float RaysCount = 4f;

    /// <summary>
    /// Each sample position is added together with its normal, so OnDrawGizmos can read both lists
    /// with the same index.
    /// </summary>
    [SerializeField]
    List<Vector3> _positions = new List<Vector3>();
    List<Vector3> _normals = new List<Vector3>();
    List<float> _vDiff = new List<float>();

    /// <summary>
    /// World-up lift added to the hit point in the ring-ray paths only.
    /// </summary>
    public float SurfaceVerticalOffset = 0.1f;

    Pool _checkPointPool;

    public bool DrawGizmos;

    /// <summary>
    /// Results are written back into both lists, so trackPointsRotations must be at least as long
    /// as trackPointsPositions.
    /// </summary>
    public void BakePointsToWorld(List<Vector3> trackPointsPositions, List<Quaternion> trackPointsRotations)
    {
        if(trackPointsPositions.Count > 0)
        {
            for(int i = 0; i < trackPointsPositions.Count; i++)
            {
                Vector3 trackPointPosition = trackPointsPositions[i];
                Quaternion trackPointRotation = trackPointsRotations[i];

                RaycastHit hit2;
                Vector3 hitNormal = Vector3.zero;
                Vector3 hitPoint = Vector3.zero;

                // If this ray misses, hitPoint and hitNormal stay at zero.
                if(Physics.Raycast(trackPointPosition + Vector3.up * CheckSurfaceOffset, -Vector3.up,
                    out hit2, float.MaxValue))
                {
                    hitPoint = hit2.point;
                    hitNormal = hit2.normal;
                }


                Vector3 currentPoint = hitPoint;
                Vector3 adjustedNormal = hitNormal;
                int count = 1;

                for (int y = 0; y < RaysCount; y++)
                {
                    // With RaysCount 4 and SphereRadius 1, the offsets are (1,0,0), (0,0,1),
                    // (-1,0,0) and (0,0,-1), evenly spaced on a circle around the hit.
                    float x = SphereRadius * Mathf.Cos(y * Mathf.PI * 2 / RaysCount);
                    float z = SphereRadius * Mathf.Sin(y * Mathf.PI * 2 / RaysCount);

                    Vector3 offset = new Vector3(x, 0, z);
                    
                    if (Physics.Raycast(hitPoint + hitNormal * CheckSurfaceOffset + offset, -hitNormal, out hit2, float.MaxValue))
                    {
                        // With d as the unit direction from the centre hit to the side hit,
                        // cross(d, cross(N, d)) equals N minus d(d·N). This is the first normal
                        // with its part along the slope toward that sample removed, so it tilts to
                        // match that slope.
                        Vector3 normal = Vector3.Cross(hitNormal, (hit2.point - hitPoint).normalized);
                        normal = Vector3.Cross((hit2.point - hitPoint).normalized, normal);

                        currentPoint += hit2.point;
                        adjustedNormal += normal;
                        count++;
                    }
                }

                // The sum holds the centre normal plus one tilted normal per ring hit, so
                // normalizing it gives their average direction.
                Vector3 pn = adjustedNormal.normalized;

                trackPointPosition = hitPoint + Vector3.up * SurfaceVerticalOffset;

                // Crossing twice projects the point's forward onto the plane at right angles to
                // pn. This keeps the heading while making pn the up direction.
                Vector3 cross2 = Vector3.Cross(trackPointRotation * Vector3.forward, pn);

                // A point with no ground below it, or a forward along pn, keeps its input values.
                if (cross2 == Vector3.zero || pn == Vector3.zero)
                    continue;

                cross2 = Vector3.Cross(pn, cross2);

                trackPointRotation = Quaternion.LookRotation(cross2, pn);

                trackPointsPositions[i] = trackPointPosition;
                trackPointsRotations[i] = trackPointRotation;
            }
        }
    }

    /// <summary>
    /// Each item's layer, parent, position and rotation are set from the lists by matching index,
    /// so rotations must be at least as long as positions.
    /// </summary>
    public List<GameObject> Spawn(Pool pool, List<Vector3> positions, List<Quaternion> rotations)
    {
        List<GameObject> spawned = new List<GameObject>();

        if(positions.Count > 0)
        {
            GameObject instance = null;

            for(int i = 0; i < positions.Count; i++)
            {
                instance = pool.GetItem();
                instance.layer = Layer;
                spawned.Add(instance);

                Transform t = instance.transform;
                t.parent = transform;
                t.position = positions[i];
                t.rotation = rotations[i];
            }
        }

        return spawned;
    }

    public GameObject Spawn(Pool pool, Vector3 position, Quaternion rotation)
    {

        GameObject instance = null;

        instance = pool.GetItem();
        SetLayer(instance);

        Transform t = instance.transform;
        t.parent = transform;
        t.position = position;
        t.rotation = rotation;

        return instance;
    }

    /// <summary>
    /// Walks the hierarchy depth-first with a stack instead of recursion, so every descendant gets
    /// the layer.
    /// </summary>
    void SetLayer(GameObject obj)
    {
        Stack<Transform> stack = new Stack<Transform>();
        stack.Push(obj.transform);

        while (stack.Count != 0)
        {
            Transform t = stack.Pop();
            t.gameObject.layer = Layer;

            foreach (Transform tr in t)
            {
                stack.Push(tr);
            }
        }
    }

    [ContextMenu("Snap")]
    public void AlignSpawnedToSurface()
    {
        // Needs a SplineVisibility on the same GameObject, and the ContextMenu entry runs this
        // from the inspector.
        TrackModel model = GetComponent<SplineVisibility>().Model;
        List<GameObject> points = model.TrackPointsObjects;

        for (int i = 0; i < points.Count; i++)
        {
            Transform pointTr = points[i].transform;
            Transform pointTfTr = points[i].transform;

            // The lists are cleared for each point, so once the loop ends they hold only the last
            // point's samples.
            _normals.Clear();
            _positions.Clear();

            RaycastHit hit;

            if (SphereCheck)
            {
                Vector3 hitPoint = Vector3.zero;
                Vector3 hitNormal = Vector3.zero;

                if(Physics.Raycast(pointTr.position + Vector3.up * CheckSurfaceOffset, -Vector3.up,
                    out hit, float.MaxValue))
                {
                    hitPoint = hit.point;
                    hitNormal = hit.normal;
                }
                else
                {
                    continue;
                }

                Vector3 currentPoint = hitPoint;
                Vector3 adjustedNormal = hitNormal;
                int count = 1;

                for (int y = 0; y < RaysCount; y++)
                {
                    float x = SphereRadius * Mathf.Cos(y * Mathf.PI * 2 / RaysCount);
                    float z = SphereRadius * Mathf.Sin(y * Mathf.PI * 2 / RaysCount);
                    Vector3 offset = new Vector3(x, 0, z);
                    if(Physics.Raycast(hitPoint + hitNormal * CheckSurfaceOffset + offset,
                        -hitNormal, out hit, float.MaxValue))
                    {
                        Vector3 normal = Vector3.Cross(hitNormal, (hit.point - hitPoint).normalized);
                        normal = Vector3.Cross((hit.point - hitPoint).normalized, normal);
                        _positions.Add(hit.point);
                        currentPoint += hit.point;
                        adjustedNormal += normal;
                        _normals.Add(normal);
                        count++;
                    }
                }

                Vector3 pn = adjustedNormal.normalized;
                // The last pair added is the point's position before snapping, together with the
                // averaged normal.
                _positions.Add(pointTr.position);
                _normals.Add(pn);

                pointTr.position = hitPoint + Vector3.up * SurfaceVerticalOffset;

                Vector3 cross2 = Vector3.Cross(pointTr.forward, pn);
                cross2 = Vector3.Cross(pn, cross2);

                pointTfTr.rotation = Quaternion.LookRotation(cross2, pn);
                
            }
            else
            {
                // The ray starts along the point's own up but is cast straight down. The point
                // lands exactly on the hit with no vertical lift, and its up becomes the hit
                // normal.
                if (Physics.Raycast(pointTr.position + pointTr.up * CheckSurfaceOffset, -Vector3.up, out hit, float.MaxValue))
                {
                    pointTr.position = hit.point;
                    pointTfTr.rotation = Quaternion.LookRotation(pointTfTr.forward, hit.normal);
                }
            }
        }
    }

    public void OnDrawGizmos()
    {
        if(DrawGizmos)
        {
            // The same sample set is drawn once for each instance: red shows each sample's normal
            // and blue shows that instance's up, for comparison.
            for(int i = 0; i < _instances.Count; i++)
            {
                Transform t = _instances[i].transform;

                for(int j = 0; j < _positions.Count && j < _normals.Count; j++)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere(_positions[j], 0.25f);
                    Gizmos.DrawLine(_positions[j], _positions[j] + _normals[j]);
                    Gizmos.color = Color.blue;
                    Gizmos.DrawLine(_positions[j], _positions[j] + t.up);
                }
            }
        }
    }
}

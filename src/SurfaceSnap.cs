/*
 * Moves a target transform onto the surface below it and turns it so its up axis follows the
 * surface normal while keeping its facing as close as possible. Snap runs from the inspector
 * context menu. It switches off the object's own colliders for the raycasts and restores their
 * earlier enabled state afterwards. With SphereCheck it casts extra rays on a circle around the
 * first hit and averages slope-adjusted normals; otherwise it casts a single downward ray. The hit
 * points and normals are kept for OnDrawGizmos.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurfaceSnap : MonoBehaviour
{
    public Transform PositionTarget;
    public Transform RotationTarget;
    public float CheckSurfaceOffset = 2f;
    public bool SphereCheck;
    public float SphereRadius = 1;
    public float RaysCount = 4;
    public bool DrawGizmos;

    [SerializeField] private List<Vector3> _positions = new List<Vector3>();
    private List<Vector3> _normals = new List<Vector3>();
    private List<float> _vDiff = new List<float>();

    [ContextMenu("Snap")]
    public void Snap()
    {
        // Unset targets fall back to this object's own transform.
        Transform positionTarget = PositionTarget == null ? transform : PositionTarget;
        Transform rotationTarget = RotationTarget == null ? transform : RotationTarget;

        RaycastHit result;

        var colliders = GetComponents<Collider>();
        var wasEnabled = new bool[colliders.Length];

        _normals.Clear();
        _positions.Clear();


        // The object's own colliders are disabled so the rays cannot hit it.
        for (int i = 0; i < colliders.Length; i++)
        {
            wasEnabled[i] = colliders[i].enabled;
            colliders[i].enabled = false;
        }

        if (SphereCheck)
        {
            Vector3 avgPos = Vector3.zero;
            Vector3 avgNormal = Vector3.zero;

            // Casts only against layer 9. If this first ray misses, nothing is moved.
            if (Physics.Raycast(positionTarget.position + transform.up * CheckSurfaceOffset, -transform.up, out result, float.MaxValue, 1 << 9))
            {
                avgPos = result.point;
                avgNormal = result.normal;
            }
            else
            {
                for (int i = 0; i < colliders.Length; i++) colliders[i].enabled = wasEnabled[i];
                return;
            }

            Vector3 avgPositions = avgPos;
            Vector3 avgNormals = avgNormal;
            int count = 1;

            // Casts RaysCount rays from points evenly spaced on a horizontal circle around the
            // first hit; with 4 rays and a radius of 1 the offsets are (1,0,0), (0,0,1), (-1,0,0)
            // and (0,0,-1).
            for (int i = 0; i < RaysCount; i++)
            {
                float x = SphereRadius * Mathf.Cos(i * Mathf.PI * 2 / RaysCount);
                float y = SphereRadius * Mathf.Sin(i * Mathf.PI * 2 / RaysCount);

                Vector3 currentOffset = new Vector3(x, 0, y);
                if (Physics.Raycast((avgPos + avgNormal * CheckSurfaceOffset) + currentOffset, -avgNormal, out result, float.MaxValue, 1 << 9))
                {
                    // The two cross products remove from the first normal its component along the
                    // direction to the sample hit, which tilts the normal to fit the slope between
                    // the two hits; the result is not unit length until the sum is normalised.
                    Vector3 rightVector = Vector3.Cross(avgNormal, (result.point - avgPos).normalized);
                    rightVector = Vector3.Cross((result.point - avgPos).normalized, rightVector);

                    _positions.Add(result.point);

                    avgPositions += result.point;
                    avgNormals += rightVector;
                    _normals.Add(rightVector);

                    count++;
                }
            }

            avgNormals.Normalize();

            _positions.Add(transform.position);
            _normals.Add(avgNormals);

            // The position comes from the first hit only, while the rotation uses the averaged
            // normal.
            positionTarget.position = avgPos;

            // Projects the target's forward onto the plane of the averaged normal, so LookRotation
            // gets a forward that is perpendicular to the up it is given.
            Vector3 newRightVector = Vector3.Cross(positionTarget.forward, avgNormals);
            newRightVector = Vector3.Cross(avgNormals, newRightVector);
            rotationTarget.rotation = Quaternion.LookRotation(newRightVector, avgNormals);
        }
        else if (Physics.Raycast(positionTarget.position + positionTarget.up * CheckSurfaceOffset, -Vector3.up, out result, float.MaxValue))
        {
            // Without SphereCheck, one ray goes straight down in world space against all layers;
            // if it misses, the target is left unchanged.
            positionTarget.position = result.point;
            rotationTarget.rotation = Quaternion.LookRotation(Vector3.Cross(result.normal, Vector3.Cross(rotationTarget.forward, result.normal)), result.normal);
        }

        for (int i = 0; i < colliders.Length; i++) colliders[i].enabled = wasEnabled[i];
    }

    private void OnDrawGizmos()
    {
        if (DrawGizmos)
        {
            // Red shows each stored point and its normal, and blue shows the rotation target's
            // current up for comparison.
            for (int i = 0; i < _positions.Count && i < _normals.Count; i++)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(_positions[i], 0.25f);
                Gizmos.DrawLine(_positions[i], _positions[i] + _normals[i]);
                Gizmos.color = Color.blue;

                Gizmos.DrawLine(_positions[i], _positions[i] + (RotationTarget == null ? transform : RotationTarget).up);
            }
        }
    }
}

/*
 * Places and shapes one wheel from its AxisSuspensionSettings and TireSource. Setup resets the
 * transform and applies camber, then moves the wheel so the tread point at the wheelOffset depth
 * lands on the parent "archer" point. Next it applies caster, then toe with steering, scales and
 * rebuilds the deformed tire mesh, places the brake, and finally sets the parent's height from the
 * tire's bottom point. GetTirePoint maps a depth across the tread (0 to 1) and an angle in degrees
 * to a world point, using the radius profile from TireCurvature. The gizmos draw that same
 * surface.
 */
using UnityEngine;

namespace Customization.Car
{
    [ExecuteInEditMode]
    [HierarchyWindowExtension.Icon("wheel.psd", typeof(Wheel))]
    public class Wheel : MonoBehaviour
    {

        #region Private vars  

        /// <summary>
        /// Assigned from outside through wheelArcher. wheelArcherTransform assumes it has been set.
        /// </summary>
        CarGeometryHelper m_WheelArcher;

        #endregion

        #region Public Properties
        /// <summary>
        /// A flags value: rearAxis and left test single bits, and front or right is any value
        /// without that bit.
        /// </summary>
        public WheelPosition wheelPosition = WheelPosition.FrontRight;
        [System.NonSerialized]
        public float susspensionMinHeight;

        #endregion

        #region Setter & Getters
        public CarGeometryHelper wheelArcher { get { return m_WheelArcher; } set { m_WheelArcher = value; } }
        public Transform wheelArcherTransform { get { return m_WheelArcher.transform; } }

        [SerializeField]
        Anchor3d m_RimAnchor;

        /// <summary>
        /// Equals 1 for an 18-inch base rim, the size the reference constants below are built
        /// around.
        /// </summary>
        public float rim_ratio_source { get { return tireSource.baseRimDiameter / 18f; } }

        public float shapeModifier { get { return tireSource.shapeModifier; } }
        /// <summary>
        /// Metric radius of the base rim. For 18 inches this is 0.5 × 18 × 0.0254 = 0.2286 m.
        /// </summary>
        public float baseRimDiameter_metric { get { return 0.5f * tireSource.baseRimDiameter * Wheel.inch; } }

        /// <summary>
        /// Metres per inch. The original_* values are metric sizes of the reference tire: 3, 8, 9
        /// and 12 inches.
        /// </summary>
        public const float inch = 0.0254f;
        public const float original_profile = 0.0762f;
        public const float original_width = 0.2032f;

        public float original_rimRadius_metric { get { return 0.2286f; } }
        public float original_radius_metric { get { return 0.3048f; } }

        public Mesh originalMesh_Stretching { get { return tireSource.stretchedMesh; } }
        public Mesh originalMesh_NoStretching { get { return tireSource.nonStretchedMesh; } }

        /// <summary>
        /// Requires a child named "Tire" with a MeshFilter, and looks it up again on every access.
        /// </summary>
        MeshFilter tireMesh { get { return transform.FindChild("Tire").GetComponent<MeshFilter>(); } }

        MeshRenderer[] m_TireMeshRenderers;
        /// <summary>
        /// Cached, and cleared by OnTransformChildrenChanged so added or removed children are found
        /// again.
        /// </summary>
        MeshRenderer[] tireMeshRenderers { get { return (m_TireMeshRenderers = m_TireMeshRenderers == null ? m_TireMeshRenderers = GetComponentsInChildren<MeshRenderer>() : m_TireMeshRenderers); } }
        /// <summary>
        /// In edit mode it uses sharedMesh, because MeshFilter.mesh would create a per-object
        /// instance.
        /// </summary>
        Mesh mesh { get { return Application.isPlaying ? tireMesh.mesh : tireMesh.sharedMesh; } }
        Transform brake { get { return transform.FindChild("brakes"); } }


        void OnTransformChildrenChanged()
        {

            m_TireMeshRenderers = null;
        }
        void OnEnable()
        {

            OnTransformChildrenChanged();
        }

        /// <summary>
        /// The parent is the archer point. Setup moves the wheel onto it and then changes the
        /// parent's height.
        /// </summary>
        public Transform archerPointTransform { get { return transform.parent; } }
        public bool frontAxis { get { return !rearAxis; } }
        public bool rearAxis { get { return (wheelPosition & WheelPosition.Rear) > 0; } }
        public bool right { get { return !left; } }
        public bool left { get { return (wheelPosition & WheelPosition.Left) > 0; } }

        /// <summary>
        /// +1 on the right and −1 on the left, so caster and toe mirror between the two sides.
        /// </summary>
        public int rightSign { get { return right ? 1 : -1; } }


        [System.NonSerialized]
        public AxisSuspensionSettings axis;
        [System.NonSerialized]
        public TireSource tireSource;


        /// <summary>
        /// The height is moved halfway toward the larger of the tire height and suspensionHeight.
        /// With v.y = 0.3 and height 0.1 this gives (0.3 + 0.1 + 0.3) / 2 = 0.35; with v.y = 0.05
        /// it gives (0.05 + 0.1 + 0.1) / 2 = 0.125.
        /// </summary>
        public Vector3 archerProjection
        {
            get
            {
                Vector3 v = GetTirePoint(axis.wheelOffset, 0);

                if (axis != null)
                {
                    v.y = (v.y + axis.suspensionHeight + Mathf.Max(v.y, axis.suspensionHeight)) / 2;
                }

                return v;
            }
        }

        public Vector3 archerProjectionNoSuspensed
        {
            get
            {               
                return GetTirePoint(axis.wheelOffset, 0);

            }
        }

        /// <summary>
        /// Depth 0.5 at angle 180 is the middle of the tread at the bottom, since cos(−π) gives
        /// −radius in Y. This is the same point as tireBottomSpot.
        /// </summary>
        public Vector3 containtPoint
        {
            get
            {
                return  GetTirePoint(0.5f, 180);
            }
        }

        public float flatHeight
        {
            get
            {

               // camber × π / 360 is half the camber angle in radians. Zero camber yields the full
               // diameter, 2 × radius.
               return radius_metric * 2.0f * Mathf.Cos(axis.camber * Mathf.PI / 360f);
                               
            }
        }
        public bool stretchingTire
        {
            get
            {
                return axis.stretching;
            }
        }
        public float rimRadius_metric { get { return axis.rimDiameter / 2 * inch; } }
        public float radius_metric { get { return 0.5f * axis.diameter * inch; } }

        public float axisOffset_metric { get { return axis.axisOffset * inch; } }

        /// <summary>
        /// Maps axisOffset in inches to tread depth: 0 gives 0.5, the centre, and an offset equal
        /// to the width gives 1.
        /// </summary>
        public float axisOffset_uniform { get { return 0.5f + 0.5f * axis.axisOffset / axis.width; } }

        public float width_metric
        {
            get
            {
                return axis.width * inch;
            }
        }

        public float tireStretch
        {
            get
            {
                return (axis.tireStrecht);
            }
        }

        public float brakeSize { get { return axis.brakeSize; } }
        public float brakeAngle { get { return axis.brakeAngle; } }

        public float tireShapeRatio
        {
            get
            {

                return tireSource.frontShapeRatioUniform;
            }

        }

        /// <summary>
        /// Like GetTirePoint, but on a plain cylinder of radius r × radius_metric. X runs from
        /// (axisOffset + width) / 2 at depth 0 down by one width at depth 1. With no offset and
        /// width 0.254 m, that is 0.127 m to −0.127 m. Angle 0 is the top and 180 the bottom. w = 1
        /// so the matrix applies the translation.
        /// </summary>
        public Vector3 PointOnCylinderCasterDependent(float depth, float angle, float r)
        {
            angle = -angle * Mathf.Deg2Rad;
            Vector4 point = Vector3.zero;
            point.y = Mathf.Cos(angle) * r * radius_metric;
            point.z = Mathf.Sin(angle) * r * radius_metric;
            point.x = -depth * width_metric + (axisOffset_metric + width_metric) / 2;

            point.w = 1;

            point = transform.localToWorldMatrix * point;

            return point;

        }

        ///<summary>
        ///Returns world position of the tire point at given depth and angle
        ///</summary>
        public Vector3 GetTirePoint(float depth, float angle)
        {
            // The radius depends only on depth, so all angles at one depth trace a circle. The X
            // mapping is the same as in PointOnCylinderCasterDependent.
            float radius = TireCurvature(depth);

            angle = -angle * Mathf.Deg2Rad;
            Vector4 point = Vector3.zero;
            point.y = Mathf.Cos(angle) * radius;
            point.z = Mathf.Sin(angle) * radius;
            point.x = -depth * width_metric + (axisOffset_metric + width_metric) / 2;

            point.w = 1;

            point = transform.localToWorldMatrix * point;

            return point;

        }

        ///<summary>
        ///Returns radius for tire, altered by current tire source
        ///</summary>
        public float TireCurvature(float depth)
        {

            // Below −0.05 the radius falls linearly from the inner radius to 0 by depth −0.55.
            // Between −0.05 and 0.5 the curve shapes the first sidewall. Above 0.5 the depth is
            // remapped so the second half mirrors the first. The inner radius is
            // tireSource.radius_metric × ratio × (rim radius / base rim radius) ×
            // rim_ratio_source; for example 0.3048 × 0.75 × 1 × 1 = 0.2286 m.
            AnimationCurve curve = (stretchingTire) ? tireSource.curvature_streched : tireSource.curvature_normal;

            if (depth < -0.05f)
            {
                return Mathf.Lerp(tireSource.radius_metric * (tireShapeRatio * (rimRadius_metric / baseRimDiameter_metric) * rim_ratio_source), 0, (-(depth + 0.05f) / 0.5f));
            }
            else
            if (depth > 0.5f)
            {
                depth -= 0.5f;

                depth *= 2;

                return Mathf.Lerp(radius_metric, tireSource.radius_metric * (tireShapeRatio * (rimRadius_metric / baseRimDiameter_metric) * rim_ratio_source), 1f - curve.Evaluate(1f - Mathf.Pow(depth, 2)));
            }

            // Doubling maps 0..0.5 onto 0..1, and the curve is read at 1 − (1 − d)². Depth 0.25
            // gives d = 0.5 and reads the curve at 0.75. A curve value of 1 gives the full
            // radius_metric, and 0 gives the inner radius. Depth 0.75 in the branch above also
            // reads 0.75, which makes the profile symmetric about 0.5.
            depth *= 2;

            return Mathf.Lerp(radius_metric, tireSource.radius_metric * (tireShapeRatio * (rimRadius_metric / baseRimDiameter_metric) * rim_ratio_source), 1f - curve.Evaluate(1f - Mathf.Pow(1 - depth, 2)));



        }

        /// <summary>
        /// Draws one profile line across the tread (depth 0 to 1) at a fixed angle, using accuracy
        /// segments.
        /// </summary>
        void DrawOutline_Angle(float angle, int accuracy)
        {

            for (int i = 0; i < accuracy; i++)
            {

                float v = ((float)i) / accuracy;
                float v1 = ((i + 1f)) / accuracy;

                Vector3 p1 = GetTirePoint(v, angle);

                Vector3 p2 = GetTirePoint(v1, angle);

                Gizmos.DrawLine(p1, p2);

            }

        }

        /// <summary>
        /// Draws one ring around the wheel at a fixed depth, using accuracy segments over 360
        /// degrees.
        /// </summary>
        void DrawOutline_Radial(float depth, int accuracy)
        {

            for (int i = 0; i < accuracy; i++)
            {

                float v = 360 * ((float)i) / accuracy;
                float v1 = 360f * ((i + 1f)) / accuracy;

                Vector3 p1 = GetTirePoint(depth, v);

                Vector3 p2 = GetTirePoint(depth, v1);

                Gizmos.DrawLine(p1, p2);

            }

        }

        /// <summary>
        /// Draws the cyan edge and centre rings, the green axle-offset ring with its vertical
        /// diameter, and a profile every 10 degrees, with every 90th in the light colour. It also
        /// draws a grey circle at the bottom point and a cross at archerProjection.
        /// </summary>
        void OnDrawGizmos()
        {
            if (axis == null || tireSource == null)
            {
                return;
            }


            int count = 50;


            Gizmos.color = AiColors.Gizmos.Cyan;
            DrawOutline_Radial(0, count);
            DrawOutline_Radial(0.5f, count);
            DrawOutline_Radial(1, count);


            Gizmos.color = AiColors.Gizmos.GreenMint;
            DrawOutline_Radial(axisOffset_uniform, count);
            Gizmos.DrawLine(PointOnCylinderCasterDependent(axisOffset_uniform, 0, 1), PointOnCylinderCasterDependent(axisOffset_uniform, 180, 1));


            Color light = AiColors.Gizmos.LightRouge;
            Color dark = AiColors.Gizmos.DarkRouge;

            for (int i = 0; i < 360; i += 10)
            {

                if (i % 90 == 0)
                {
                    Gizmos.color = light;
                    DrawOutline_Angle(i, count);
                    Gizmos.color = dark;
                }
                else
                {

                    DrawOutline_Angle(i, count);
                }


            }

            Gizmos.color = AiColors.Grey(0.5f);
            GizmosUtilities.DrawCircle(containtPoint, Vector3.up, 0.15f, count);
            GizmosUtilities.DrawHairCross(archerProjection, 1f);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each step depends on the one before: the wheel is aligned on the archer point only after
        /// camber is set, and the mesh bounds are read only after a mesh exists.
        /// </summary>
        public void Setup()
        {            
            if (axis == null || tireSource == null)
            {
                return;
            }
            foreach(MeshRenderer r in tireMeshRenderers)
            {
                if(r == null)
                {
                    continue;
                }
                MaterialPropertyBlock block = new MaterialPropertyBlock();
                r.GetPropertyBlock(block);
                // wheelOffset 0 gives t = 0.5 and a value of 0.35. Since Lerp clamps t, an offset
                // of 1/3 or more gives 0, and −1/3 or less gives 0.7.
                block.SetFloat("_YShadow", Mathf.Lerp(0.7f, 0f, axis.wheelOffset * 1.5f + 0.5f));
                if(tireSource.tireTexture!= null)
                {
                    block.SetTexture("_TireTexture", tireSource.tireTexture);
                }
                r.SetPropertyBlock(block);
            }



            // The transform is reset so repeated Setup calls do not stack rotations and offsets.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            transform.localEulerAngles = new Vector3(0, 0, axis.camber);


            // This runs after the camber rotation so the tilt is included, and before caster and
            // toe, which rotate around the wheel's own position.
            Vector3 v = archerPointTransform.position - archerProjectionNoSuspensed;

            transform.position += v;

            transform.RotateAround(transform.position, transform.right, -axis.caster * rightSign);

            // Toe is mirrored by side. Steering is not, so both front wheels turn the same way.
            float rotateAngle = axis.toe * rightSign + axis.stearingAngle;
            transform.RotateAround(transform.position, transform.up, rotateAngle);

            // A mesh must exist before SetupTire reads its bounds.
            if (Application.isPlaying)
            {
                if (tireMesh.mesh == null)
                {
                    tireMesh.mesh = new Mesh();
                }
            }
            else 
            if (tireMesh.sharedMesh == null)
                {
                    tireMesh.sharedMesh = new Mesh();
                }


            // SetupRim sets the tire's localScale after SetupTire, so its scale is the one that
            // remains, while SetupTire's position shift stays.
            SetupTire();
            SetupRim(width_metric);
            SetupBrake();

            // Sets the parent's Y to the aligned tread point's height minus the tire's
            // bottom-point height, leaving X and Z unchanged.
            archerPointTransform.position = new Vector3(archerPointTransform.position.x, archerProjectionNoSuspensed.y - tireBottomSpot.y, archerPointTransform.position.z);
        }


        /// <summary>
        /// The centre of the mesh bounds moved by half the Z size, then taken to world space. The
        /// three properties below do the same along −Z, −X and +X.
        /// </summary>
        Vector3 tireFrontPos
        {
            get
            {
                Vector4 point_right = mesh.bounds.center + Vector3.forward * mesh.bounds.size.z / 2;
                point_right.w = 1;

                point_right = tireMesh.transform.localToWorldMatrix * point_right;

                return point_right;

            }
        }
        Vector3 tireRearPos
        {
            get
            {
                Vector4 point_right = mesh.bounds.center - Vector3.forward * mesh.bounds.size.z / 2;
                point_right.w = 1;

                point_right = tireMesh.transform.localToWorldMatrix * point_right;

                return point_right;
            }
        }



        Vector3 tireLeftCorner
        {
            get
            {
                Vector4 point_right = mesh.bounds.center - Vector3.right * mesh.bounds.size.x / 2;
                point_right.w = 1;

                point_right = tireMesh.transform.localToWorldMatrix * point_right;

                return point_right;
            }
        }
        Vector3 tireRightCorner
        {
            get
            {
                Vector4 point_right = mesh.bounds.center + Vector3.right * mesh.bounds.size.x / 2;
                point_right.w = 1;

                point_right = tireMesh.transform.localToWorldMatrix * point_right;

                return point_right;
            }
        }



        public Vector3 tireBottomSpot { get { return GetTirePoint(0.5f, 180); } }

        CarGeometryHelper m_BrakePositionHelper;
        /// <summary>
        /// The setter re-places the brake at once when axis is already set.
        /// </summary>
        public CarGeometryHelper brakePositionHelper { get { return m_BrakePositionHelper; } set { m_BrakePositionHelper = value; if(axis != null)SetupBrake(); } }

        #endregion



        /// <summary>
        /// World width and half-length are measured from the mesh bounds, and scale factors are
        /// derived that make them equal width_metric and radius_metric. For example, a Z scale of 1
        /// with a measured half-length of 0.3 and a radius of 0.254 gives 0.847. An empty mesh
        /// measures 0, which gives NaN or infinity, so the factor falls back to 1.
        /// </summary>
        void SetupTire()
        {

            float tireSideDistance = Vector3.Distance(tireLeftCorner, tireRightCorner);
            float tireWheelDistance = 0.5f * Vector3.Distance(tireFrontPos, tireRearPos);

            float rescaleWheelDistance = tireMesh.transform.localScale.z * radius_metric / tireWheelDistance;
            float rescaleSideDistance = tireMesh.transform.localScale.x * (width_metric) / tireSideDistance;


            if(float.IsNaN(rescaleWheelDistance) || float.IsInfinity(rescaleWheelDistance))
            {
                rescaleWheelDistance = 1;
            }

            if (float.IsNaN(rescaleSideDistance) || float.IsInfinity(rescaleSideDistance))
            {
                rescaleSideDistance = 1;
            }



            tireMesh.transform.localScale = new Vector3(rescaleSideDistance, rescaleWheelDistance, rescaleWheelDistance);
            // The corner is read again after rescaling, so the tire's right edge is moved onto the
            // depth-0 cylinder centre.
            Vector3 modifiedPoint = PointOnCylinderCasterDependent(0, 0, 0) + tireMesh.transform.position - tireRightCorner;
            tireMesh.transform.position = modifiedPoint;
        }

        void SetupRim(float width)
        {

            // Scale relative to the 9-inch reference rim radius, so an 18-inch rim gives 1. The
            // width becomes a ratio to 8 inches, so 9 inches gives 1.125.
            float heightScale = rimRadius_metric / original_rimRadius_metric;

            width /= original_width;

            tireMesh.transform.localScale = new Vector3(width, heightScale, heightScale);



            // Zero means no extra radial growth. Diameter 24 on an 18-inch rim gives (0.3048 −
            // 0.3048) × 4 = 0, and diameter 26 gives (0.3302 − 0.3048) × 4 = 0.1016.
            float shape = (radius_metric / heightScale - tireSource.radius_metric * 1) * 4 ;

            // The mesh is rebuilt only when the counter is 0. The counter then runs 1 to 5 and
            // resets after the sixth call, so one call in six rebuilds. It starts at 0, so the
            // first Setup always rebuilds.
            if (meshUpdate == 0)
            {
                SetupMesh(shape, stretchingTire);
            }
            meshUpdate++;
            if (meshUpdate > 5)
            {
                meshUpdate = 0;
            }

            if(m_RimAnchor != null)
            {
                m_RimAnchor.transform.localScale = new Vector3(1, rim_ratio_source, rim_ratio_source);
            }
        }

        /// <summary>
        /// Does nothing without brakePositionHelper. With a helper scale of 1, a rim ratio of 1,
        /// brakeSize 22 and a tire scale of 1, the brake's Y and Z scale is 0.5.
        /// </summary>
        void SetupBrake()
        {
            if (brakePositionHelper != null)
            {
                float scale = brakePositionHelper.transform.localScale.y;

                brake.transform.position = brakePositionHelper.transform.position;

                brake.transform.localScale = new Vector3(brake.transform.localScale.x, scale * rim_ratio_source * (brakeSize / 22f * tireMesh.transform.localScale.y) / 2, scale * rim_ratio_source * (brakeSize / 22f * tireMesh.transform.localScale.z) / 2);


                brake.transform.localRotation = Quaternion.identity;
                if (right)
                {
                    brake.transform.localEulerAngles = new Vector3(brakeAngle, 0, 0);
                }
                else
                {
                    brake.transform.localEulerAngles = new Vector3(-1f * brakeAngle, 0, 0);
                }
            }

        }


        /// <summary>
        /// Arrays are copied once per source mesh, compared by reference. Vertices are reset from
        /// the originals on every call, so deformation never accumulates. UVs, triangles and
        /// normals pass through unchanged.
        /// </summary>
        void SetupMesh(float rescale, bool stretching)
        {


            Mesh original = (stretching) ? originalMesh_Stretching : originalMesh_NoStretching;


            if (lastCopiedMesh != original)
            {

                lastCopiedMesh = original;

                orginal_vertices = original.vertices;
                orginal_uv = original.uv;
                orginal_triangles = original.triangles;
                orginal_normals = original.normals;

                vertices = original.vertices;
                uv = original.uv;
                triangles = original.triangles;
                normals = original.normals;
            }

            float rim_distance = 0;
            float ratio = 0;
            for (int i = 0; i < vertices.Length; i++)
            {

                vertices[i] = orginal_vertices[i];
                rim_distance = Mathf.Sqrt(vertices[i].y * vertices[i].y + vertices[i].z * vertices[i].z);
                // Vertices at or inside the 9-inch rim radius keep factor 1, because the lower
                // clamp is 0. At the source radius the factor is 1 + rescale: 1.1016 for a rescale
                // of 0.1016.
                ratio = 1 + rescale * Mathf.Clamp((rim_distance - original_rimRadius_metric) / (tireSource.radius_metric - original_rimRadius_metric), 0, 1000);

                vertices[i].y *= ratio;
                vertices[i].z *= ratio;

                // With tireStretch 0.9 and shapeModifier 0, X is shifted by −0.01 and then scaled
                // by 0.9. The non-stretched base mesh also subtracts shapeModifier.
                if (!stretching)
                {
                    vertices[i].x -= (1 - (tireStretch - shapeModifier)) / 10;
                    vertices[i].x *= (tireStretch - shapeModifier);
                }
                else
                {

                    vertices[i].x -= (1 - tireStretch) / 10;
                    vertices[i].x *= (tireStretch);
                }
            }


            // A new Mesh is created when the vertex count changes, so the new arrays are not
            // written into an older layout.
            if(!Application.isPlaying)
            {
                if (tireMesh.sharedMesh == null || tireMesh.sharedMesh.vertexCount != vertices.Length)
                {
                    tireMesh.sharedMesh = new Mesh();
                }
                tireMesh.sharedMesh.vertices = vertices;
                tireMesh.sharedMesh.triangles = triangles;
                tireMesh.sharedMesh.uv = uv;
                tireMesh.sharedMesh.normals = normals;
            }
            else
            {
                if (tireMesh.mesh == null || tireMesh.mesh.vertexCount!= vertices.Length)
                {
                    Mesh previousMesh = tireMesh.mesh;
                    if (previousMesh != null)
                    {
                        // In play mode the replaced instance is destroyed before a new one is
                        // assigned.
                        Destroy(previousMesh);
                    }
                    tireMesh.mesh = new Mesh();
                }
                tireMesh.mesh.vertices = vertices;
                tireMesh.mesh.triangles = triangles;
                tireMesh.mesh.uv = uv;
                tireMesh.mesh.normals = normals;
            }

        }


        #region Private

        /// <summary>
        /// Not serialized, so it returns to 0 after reload and the next SetupRim rebuilds the mesh.
        /// </summary>
        [System.NonSerialized]
        private int meshUpdate = 0;
        /// <summary>
        /// The source mesh whose arrays are currently cached. Switching between stretched and
        /// non-stretched meshes re-copies them.
        /// </summary>
        private Mesh lastCopiedMesh;

        Vector3[] orginal_vertices;
        Vector2[] orginal_uv;
        int[] orginal_triangles;
        Vector3[] orginal_normals;

        Vector3[] vertices;
        Vector2[] uv;
        int[] triangles;
        Vector3[] normals;
        #endregion
    }


}

/*
 * Drives a chase camera around the target car. LoadSettings copies the player's saved distance,
 * look height and height into three 0–1 sliders; each setter clamps its value and calls SetCamera.
 * SetCamera either snaps the child camera to a fixed hood pose or lerps pitch, height and distance
 * between their limits. Update, only in running gameplay, turns the rig toward the camera stick,
 * eases or snaps it back on release, and keeps it circling the target. Start must run before any
 * slider is set, because SetCamera uses the cached camera transform and AutoCam.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    [Header("Camera")] public Camera carCamera;

    #region Options

    [Header("Pitch Rotation")]
    public float maxPitch = 40;
    public float minPitch = 5;

    [SerializeField, Range(0,1)]
    private float _currentPitch = 0;
    
    [Header("Height")]
    public float maxHeight = 10;
    public float minHeight = 5;

    [SerializeField, Range(0, 1)]
    private float _currentHeight = 0;
    
    [Header("Distance")]
    public float maxDistance = 5;
    public float minDistance = 1;

    [SerializeField, Range(0, 1)]
    private float _currentDistance = 0;
    #endregion
    #region Other options

    [Header("Other Options")]
    [SerializeField]
    private int _rotationDamp = 15;
    /// <summary>
    /// Degrees: stick angles within ±_deadZoneAngle are ignored until a turn starts, and beyond
    /// ±_angleToLerp the first turn and the return snap instead of easing.
    /// </summary>
    private int _angleToLerp = 60, _deadZoneAngle = 10;

    #endregion

    private readonly Vector3 HudCameraPosition = new Vector3(0, 1.58f, 4.15f);
    private readonly Quaternion HudCameraRotation = Quaternion.Euler(-4.346f, -0.041f, 0.001f);

    private Transform _target;
    private Gameplay.Player _player;

    private float _oldAngle = 0;

    /// <summary>
    /// True while a turn is held; lifts the dead zone and stops repeated snaps.
    /// </summary>
    private bool _snapOnce = false;

    private UnityStandardAssets.Cameras.AutoCam _cameraPhysics;
    private Vector3 _startPosition;
    private Vector3 _startRotation;
    private Transform carCameraTransform;

    public Transform target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
        }
    }

    public Gameplay.Player player
    {
        get
        {
            return _player;
        }
        set
        {
            _player = value;
        }
    }

    public float cameraDistance
    {
        get { return _currentDistance; }
        set
        {
            _currentDistance = Mathf.Clamp01(value);
            SetCamera();
        }
    }
   

    public float cameraPitch
    {
        get { return _currentPitch; }
        set
        {
            _currentPitch = Mathf.Clamp01(value);
            SetCamera();
        }
    }

    public float cameraHeight
    {
        get { return _currentHeight; }
        set
        {
            _currentHeight = Mathf.Clamp01(value);
            SetCamera();
        }
    }

    
    void Start()
    {
        _cameraPhysics = GetComponentInParent<UnityStandardAssets.Cameras.AutoCam>();

        // Rest offset from the pose at Start, moved 0.4 back on z; Update uses only its x and z.
        _startPosition = transform.localPosition + new Vector3(0, 0f, -0.4f);
        _startRotation = transform.localEulerAngles;

        carCameraTransform = carCamera.transform;

        LoadSettings();
    }

    public void LoadSettings()
    {
        cameraDistance = player.settings.camera.distance;
        cameraPitch = player.settings.camera.lookHeight;
        cameraHeight = player.settings.camera.height;
    }
    
	void Update()
	{
        if (_target != null && player.states.inRunningGameplay)
        {
            float axisX = player.input.Axis.CameraVertical.State;
            float axisY = player.input.Axis.CameraHorizontal.State;

            int button1 = player.input.CameraHorizontal, button2 = player.input.CameraVertical;

            // Stick angle in degrees: vertical 1 and horizontal 0 give 90 − 90 = 0, inside the
            // dead zone; vertical 0 and horizontal 1 give −90.
            float angle = Mathf.Atan2(axisX, axisY) * Mathf.Rad2Deg - 90;

            bool lerpRevertAngle;
            bool lerpToNewAngle;

            if (!player.input.GetButton(button1) && !player.input.GetNegativeButton(button1) && !player.input.GetButton(button2) && !player.input.GetNegativeButton(button2))
            {
                
                // A release after a small turn eases back; a release after a turn past
                // ±_angleToLerp snaps back.
                lerpRevertAngle = _oldAngle > -_angleToLerp && _oldAngle < _angleToLerp;

                // The fraction Time.deltaTime * _rotationDamp closes 15/60 = 0.25 of the remaining
                // gap per frame at 60 fps.
                transform.localRotation = lerpRevertAngle ? Quaternion.Lerp(transform.localRotation, Quaternion.Euler(_startRotation), (Time.deltaTime * _rotationDamp)) : transform.localRotation = Quaternion.Euler(_startRotation);

                _snapOnce = false;
            }
            else
            {
                if (angle > -_deadZoneAngle && angle < _deadZoneAngle && !_snapOnce)
                    return;

                lerpToNewAngle = !_snapOnce && (angle < -_angleToLerp || angle > _angleToLerp);

                transform.localRotation = lerpToNewAngle ? Quaternion.Euler(_startRotation.x, -angle, _startRotation.z) : transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(_startRotation.x, -angle, _startRotation.z), (Time.deltaTime * _rotationDamp));

                _oldAngle = angle;
                _snapOnce = true;
            }
            //camera position with pitch, yaw rotation

            if (!player.settings.camera.hoodView)
            {
                // The rest offset, flattened to y = 0 and rotated by the rig, is added to the
                // target, so the rig circles it at a fixed radius.
                transform.position = transform.rotation * new Vector3(_startPosition.x, 0, _startPosition.z) + _target.position;
                transform.LookAt(_target.position);
            }
            else
            {
                transform.position = transform.rotation * new Vector3(_startPosition.x, 0, _startPosition.z) + _target.position;
            }
        }
	}

    public void UnsetCameraLayer(int layerId)
    {
        // For layer 3 the mask is ~8, which clears only bit 3 of the culling mask.
        int notMask = ~(1 << layerId);
        carCamera.cullingMask &= notMask;
    }

    private void SetCamera()
    {
        //HUD
        if (player.settings.camera.hoodView)
        {
            carCameraTransform.localRotation = HudCameraRotation;
            carCameraTransform.localPosition = HudCameraPosition;
            _cameraPhysics.m_StaticRotation = true;
        }
        else
        {
            // Each slider picks a point between its limits: 0.5 with the defaults gives pitch
            // 22.5°, distance 3 and height 7.5, placing the camera at (x, 7.5, −3).
            float pitch = Mathf.Lerp(minPitch, maxPitch, _currentPitch);
            float distance = Mathf.Lerp(minDistance, maxDistance, _currentDistance);
            float height = Mathf.Lerp(minHeight, maxHeight, _currentHeight);

            carCameraTransform.eulerAngles = new Vector3(pitch, carCameraTransform.eulerAngles.y, carCameraTransform.eulerAngles.z);
            carCameraTransform.localPosition = new Vector3(carCameraTransform.localPosition.x, height, -distance);
            _cameraPhysics.m_StaticRotation = false;
        }

    }
}

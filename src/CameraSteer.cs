/*
 * Lets the player orbit and zoom the camera dolly around its target while the sibling Panel is
 * active. Awake caches the start transform and the components, then subscribes to the panel's
 * activate and deactivate events. OnActivate clears the input, may restore this object's start
 * transform, and aims the dolly at its target. Each Update while active gets the Rewired player
 * again for the parent input's player id, then runs zoom and rotation steering. Both steps move
 * the dolly's transform, not this object's, and both are skipped while blockCamera is set.
 */
using UnityEngine;
using LannoRen.Layout;
using LannoRen.Functionality;
using Rewired;
using CameraFlowSystem;

[RequireComponent(typeof(Panel))] 
[RequireComponent(typeof(CameraSwitch))] 
public class CameraSteer : MonoBehaviour
{      
	[Rewired.ActionIdProperty(typeof(RewiredConsts.Action))]
	[Header("Input Buttons")]
	public int ZoomInButton = 56;
	[Rewired.ActionIdProperty(typeof(RewiredConsts.Action))]
	public int ZoomOutButton = 57;
	[Rewired.ActionIdProperty(typeof(RewiredConsts.Action))]
	public int HorizontalMove = 54;
	[Rewired.ActionIdProperty(typeof(RewiredConsts.Action))]
	public int VerticalMove = 55;

	[Header("Zoom")]
    [Range(0.01f, 10.0f)]
    public float zoomSpeed = 2.0f;
    [Range(0.01f, 30.0f)]
    public float zoomDamping = 3.0f;
    [Range(5f, 25f)]
    public float zoomMaxDistance = 10.0f;
    [Range(1f, 10f)]
    public float zoomMinDistance = 5.0f;

    [Header("Field of View")]
    [Range(30f, 70f)]
    public float maxFieldOfView = 40f;
    [Range(15f, 30f)]
    public float minFieldOfView = 25f;
    [Range(0.01f, 30.0f)]
    public float fieldOfViewDamping = 3f;

    [Header("Horizontal and Vertical")]
    [Range(15f, 80f)]
    public float maxVerticalAngle = 25f;
    [Range(0, 15f)]
    public float minVerticalAngle = 5f;
    [Range(0.01f, 100f)]
    public float horizontalSpeed = 20.0f;
    [Range(0f, 4f)]
    public float horizontalSpeedBoost = 2.0f;
    [Range(0f, 2f)]
    public float horizontalSpeedSensitivity = 0.5f;
    [Range(1f, 10f)]
    public float horizontalSpeedBoostGravity = 5.0f;
    [Range(0f, 1f)]
    public float horizontalGravityZone = 0.1f;

    [Range(0.0f, 100f)]
    public float verticalSpeed = 20.0f;
    [Range(1f, 10f)]
    public float rotationDamping = 2f;

    [Header("Other Settings")]
    public bool rememberTransform = false;
    
    /// <summary>
    /// Smoothed axis values that ease toward the raw input each frame and are reset to zero on
    /// activation.
    /// </summary>
    private float horizontalInput;
    private float verticalInput;

	private Vector3 _startPosition;
	private Quaternion _startOrientation;
    /// <summary>
    /// Smoothed zoom direction. Easing it makes the dolly ramp up when a zoom button is pressed and
    /// coast to a stop after it is released.
    /// </summary>
    private Vector3 _direction;
    private bool _activated;
    /// <summary>
    /// Extra horizontal speed factor. It grows toward horizontalSpeedBoost during a sustained turn
    /// and drains when the input falls inside the gravity zone.
    /// </summary>
    private float _horizontalCurrentSpeedBoost;
    /// <summary>
    /// Assigned in Update before the steering calls. The steering methods rely on it, so they must
    /// only run from there.
    /// </summary>
    private Player player;
    
    private CameraSwitch _cameraSwitch;
    private Panel _uiPanel;
    private RewiredUIInput _rewired;
    private Quaternion cachedRotation;

	public bool blockCamera{ get; set; }

    void Awake() {
		_startOrientation = transform.rotation;
		_startPosition = transform.position;
		blockCamera = false;

        _rewired = GetComponentInParent<RewiredUIInput>();
        _cameraSwitch = GetComponent<LannoRen.Functionality.CameraSwitch>();

        _uiPanel = GetComponent<Panel>();

        // These events are the only thing that switches steering on and off.
        _uiPanel.onActivateCalled += OnActivate;
        _uiPanel.onDeactivateCalled += OnDeactivate;
    }
	
    private void OnActivate(bool instant) {
		// With rememberTransform off, every activation returns to the transform captured in Awake.
		if(!rememberTransform){
			transform.position = _startPosition;
			transform.rotation = _startOrientation;
		}
		horizontalInput = 0;
		verticalInput = 0;
		_activated = true;

		CameraFlowSystem.CameraDolly dolly=_cameraSwitch.cameraDolly;
		Transform cameraTransform=dolly.transform;
		
		Vector3 targetPosition=dolly.cameraDollProperties.targetPosition;
		// Faces the target so the zoom along forward moves straight toward or away from it.
		cameraTransform.LookAt(targetPosition);
	}

    private void OnDeactivate(bool instant) {
        _activated = false;
    }

    private void ZoomSteering() {
        if (blockCamera) 
            return;

		CameraFlowSystem.CameraDolly dolly=_cameraSwitch.cameraDolly;
		Transform cameraTransform=dolly.transform;
		
		Vector3 targetPosition=dolly.cameraDollProperties.targetPosition;
		float currentDistance=Vector3.Distance(targetPosition,cameraTransform.position);
		
        // Maps the distance to 0..1 between the zoom limits. With the defaults 5 and 10, a
        // distance of 7.5 gives 0.5, which makes the target FOV 32.5 (halfway between 25 and 40).
        // Mathf.Lerp clamps anything outside that range.
        float distance = (currentDistance - zoomMinDistance) / (zoomMaxDistance - zoomMinDistance);
        float targetFOV = Mathf.Lerp(minFieldOfView, maxFieldOfView, distance);
        // The FOV eases toward its target instead of snapping. It is based on the unclamped
        // distance.
        Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, targetFOV, Time.deltaTime * fieldOfViewDamping);
		// The clamped distance is only used for the zoom limit tests below.
		currentDistance = Mathf.Clamp(currentDistance, zoomMinDistance, zoomMaxDistance);
		
		Vector3 currentDirection = Vector3.zero;

		// If both buttons are held, zoom out wins because it is assigned last.
		if(player.GetButton(ZoomInButton) && currentDistance> zoomMinDistance)
			currentDirection = cameraTransform.forward;

		if(player.GetButton(ZoomOutButton) && currentDistance< zoomMaxDistance)
			currentDirection = -cameraTransform.forward;

		// Eases toward forward, backward or zero, then moves the dolly in world space along the
		// result.
		_direction = Vector3.Lerp(_direction, currentDirection, Time.deltaTime * zoomDamping);
		cameraTransform.Translate(_direction * Time.deltaTime * zoomSpeed,Space.World);
    }

    private void RotationSteering() {
        if (blockCamera) 
            return;

		CameraFlowSystem.CameraDolly dolly=_cameraSwitch.cameraDolly;
		Transform cameraTransform=dolly.transform;
		
		Vector3 targetPosition=dolly.cameraDollProperties.targetPosition;
        
		float horizontalAxisInput = 0;
		float verticalAxisInput = 0;
		
		// Without a joystick, the mouse drives the orbit only while the right button is held, and
		// its axes are negated and doubled. With a joystick, each Rewired axis is read only while
		// its action is pressed in either direction.
		if(player.controllers.joystickCount == 0) {
			if(Input.GetMouseButton(1)) {
				horizontalAxisInput = -Input.GetAxis("Mouse X") * 2;
				verticalAxisInput = -Input.GetAxis("Mouse Y") * 2;
			}
		} else {
			if(player.GetButton(HorizontalMove) || player.GetNegativeButton(HorizontalMove))
				horizontalAxisInput = player.GetAxisRaw(HorizontalMove);
			if(player.GetButton(VerticalMove) || player.GetNegativeButton(VerticalMove))
				verticalAxisInput = player.GetAxisRaw(VerticalMove);
		}
        
        horizontalInput = Mathf.Lerp(horizontalInput, horizontalAxisInput, Time.deltaTime * rotationDamping);
        verticalInput = Mathf.Lerp(verticalInput, verticalAxisInput, Time.deltaTime * rotationDamping);
        
		// Inside the gravity zone the boost drains at horizontalSpeedBoostGravity. Outside it, the
		// boost builds slowly toward horizontalSpeedBoost, so a long turn speeds up.
		if(Mathf.Abs(horizontalInput) < horizontalGravityZone) {
			_horizontalCurrentSpeedBoost = 
                Mathf.Lerp(_horizontalCurrentSpeedBoost, 0f, Time.deltaTime * horizontalSpeedBoostGravity);
        } else {
			_horizontalCurrentSpeedBoost = 
                Mathf.Lerp(_horizontalCurrentSpeedBoost, horizontalSpeedBoost, Time.deltaTime * horizontalSpeedSensitivity);
        }
        
		// Yaws around the world up axis through the target. With full input, speed 20 and a full
		// boost of 2, the dolly orbits 60 degrees per second.
		cameraTransform.RotateAround(targetPosition, Vector3.up, 
            Time.deltaTime * -horizontalInput * horizontalSpeed * (1 + _horizontalCurrentSpeedBoost));
        
		// The pitch step is applied only if the resulting euler x stays within the vertical
		// limits; otherwise it is dropped for that frame. Unity reports x in 0..360, so tilting
		// below horizontal reads as about 350 and fails the test.
		float currentRotation = cameraTransform.eulerAngles.x;
		float newRotation = currentRotation + Time.deltaTime * verticalInput * verticalSpeed;
        
		if(newRotation >= minVerticalAngle && newRotation <= maxVerticalAngle)
		    cameraTransform.RotateAround(targetPosition, cameraTransform.right, Time.deltaTime * verticalInput * verticalSpeed);
    }
	
	void Update ()
	{
		if(_activated)
		{
			// Fetched every frame, so a change to the parent input's playerId takes effect at
			// once.
			player = ReInput.players.GetPlayer(_rewired.playerId);
			
	        ZoomSteering();
	        RotationSteering();
		}
	}
}

// Stand-in for Vehicle Physics Pro's VPVehicleController. A plain vehicle with no tyre model: each FixedUpdate it reads
// steer, throttle, brake, handbrake, clutch and gear from the data bus Input channel, moves its Rigidbody and transform
// with a bicycle model (engine torque through the gears, brakes and drag along the way, yaw from the steer angle and the
// speed, and a slip angle that builds up when steering hard or pulling the handbrake at speed), and writes speed, engine
// rpm, engine load and gear to the Vehicle channel. The body (its box collider) stops at the other colliders it meets,
// reporting the impact (onImpact) with the velocity stopped; each wheel takes the ground material of the collider under
// it (the scene's VPGroundMaterialManager entry for that collider's PhysicMaterial, else its first entry).
//   Input slots (fixed-point, 10000 = 1): 0 steer -1..1, 1 throttle, 2 brake, 3 handbrake, 4 clutch (>= 0.5 opens it);
//   5 gear (-1 reverse, 0 neutral, 1..n); 6 automatic selector (4 = D).
//   Vehicle slots: 0 speed m/s x1000 (negative backwards), 1 engine rpm x1000, 6 engine load 0..1 x1000, 11 gear.
using UnityEngine;
using VehiclePhysics;

public class VPVehicleController : VehicleBase
{
	public VPAxle[] axles = new VPAxle[0];
	public Engine.Settings engine = new Engine.Settings();
	public Gearbox.Settings gearbox = new Gearbox.Settings();
	public Differential.Settings differential = new Differential.Settings();
	public Steering.Settings steering = new Steering.Settings();
	public TractionControl.Settings tractionControl = new TractionControl.Settings();
	public SteeringAids.Settings steeringAids = new SteeringAids.Settings();
	public TireFriction tireFriction = new TireFriction();

	const int InputChannel = 0;
	const int VehicleChannel = 1;
	const int InSteer = 0;
	const int InThrottle = 1;
	const int InBrake = 2;
	const int InHandbrake = 3;
	const int InClutch = 4;
	const int InGear = 5;
	const int InAutomaticGear = 6;
	const int AutomaticDrive = 4;
	const int OutSpeed = 0;
	const int OutEngineRpm = 1;
	const int OutEngineLoad = 6;
	const int OutGear = 11;

	const float Grip = 12f;                 // m/s²: the most the tyres pass on, driving, braking or cornering
	const float BrakeDeceleration = 10f;    // m/s² at full brake
	const float HandbrakeDeceleration = 5f; // m/s² at full handbrake
	const float SlideDeceleration = 3f;     // m/s² at a 90° slip angle
	const float RollingResistance = 0.15f;  // m/s²
	const float AirDrag = 0.0005f;          // 1/m: deceleration = AirDrag * speed²
	const float DriftMinSpeed = 10f;        // m/s
	const float DriftFullSpeed = 25f;       // m/s
	const float MaxSlipAngle = 40f;         // degrees
	const float SlipResponse = 2f;          // 1/s
	const float RpmResponse = 8f;           // 1/s
	const float DefaultMass = 1200f;
	const float DefaultWheelRadius = 0.35f;
	const float DefaultWheelbase = 2.6f;
	const float ImpactThreshold = 1f;       // m/s: slower contacts are not reported
	const float GroundReach = 0.3f;         // m below the wheel's travel that still counts as ground

	Rigidbody m_rigidbody;
	Vector3 m_velocity;
	float m_rpm;
	int m_gear;
	int m_autoGear = 1;
	VPGroundMaterialManager m_groundMaterials;
	BoxCollider m_body;

	public virtual void OnEnable()
	{
		m_rigidbody = GetComponent<Rigidbody>();
		m_rpm = engine.idleRpm;
		int wheels = axles != null ? axles.Length * 2 : 0;
		wheelState = new WheelState[wheels];
		for (int i = 0; i < wheels; i++)
		{
			wheelState[i] = new WheelState();
			wheelState[i].grounded = true;
		}
	}

	public virtual void OnDisable()
	{
	}

	// The wheels are not drawn, so there is nothing to do per frame; the simulation runs in FixedUpdate.
	public virtual void Update()
	{
	}

	protected virtual void FixedUpdate()
	{
		float dt = Time.fixedDeltaTime;
		if (dt <= 0f)
			return;

		int[] input = data.Get(InputChannel);
		float steer = Mathf.Clamp(input[InSteer] / 10000f, -1f, 1f);
		float throttle = Mathf.Clamp01(input[InThrottle] / 10000f);
		float brake = Mathf.Clamp01(input[InBrake] / 10000f);
		float handbrake = Mathf.Clamp01(input[InHandbrake] / 10000f);
		bool clutchOpen = input[InClutch] >= 5000;

		// Current state, read back from the body so that outside changes (a reset, forces) are kept.
		if (m_rigidbody != null)
			m_velocity = m_rigidbody.velocity;
		Vector3 forward = transform.forward;
		float heading = Yaw(forward);
		Vector3 flat = new Vector3(m_velocity.x, 0f, m_velocity.z);
		float speed = flat.magnitude;
		float v = 0f;
		float travel = heading;
		if (speed > 0.05f)
		{
			bool backwards = Vector3.Dot(flat, forward) < 0f;
			v = backwards ? -speed : speed;
			travel = Yaw(backwards ? -flat : flat);
		}
		float slip = Mathf.DeltaAngle(travel, heading);

		// Gear and engine speed.
		int gearCount = gearbox.forwardGearRatios != null ? gearbox.forwardGearRatios.Length : 0;
		float radius = WheelRadius();
		float wheelRpm = v / radius * 30f / Mathf.PI;
		m_gear = SelectGear(input, gearCount, Mathf.Abs(wheelRpm));
		float ratio = GearRatio(m_gear, gearCount) * differential.gearRatio;
		float drivenRpm = Mathf.Abs(wheelRpm * ratio);
		bool engaged = m_gear != 0 && !clutchOpen;
		float targetRpm;
		if (!engaged)
			targetRpm = engine.idleRpm + throttle * (engine.rpmLimiterMax - engine.idleRpm);
		else
			targetRpm = Mathf.Max(drivenRpm, engine.idleRpm + throttle * (engine.peakRpm - engine.idleRpm) * 0.5f);
		targetRpm = Mathf.Min(targetRpm, engine.rpmLimiterMax);
		m_rpm = Mathf.Lerp(m_rpm, targetRpm, 1f - Mathf.Exp(-RpmResponse * dt));
		bool limiter = drivenRpm >= engine.rpmLimiterMax;
		float load = engaged && !limiter ? throttle : 0f;

		// Along the direction of travel: the drive pushes, the rest only slows down (never past standstill).
		float mass = m_rigidbody != null ? Mathf.Max(m_rigidbody.mass, 1f) : DefaultMass;
		float drive = 0f;
		float resist = brake * BrakeDeceleration + handbrake * HandbrakeDeceleration + AirDrag * v * v;
		if (speed > 0.05f)
			resist += RollingResistance + SlideDeceleration * Mathf.Abs(Mathf.Sin(slip * Mathf.Deg2Rad));
		if (engaged)
		{
			float torque = Engine.NetTorque(engine, m_rpm, load);
			float accel = torque * Mathf.Abs(ratio) / radius / mass;
			if (accel > 0f)
				drive = Mathf.Min(accel, Grip) * Mathf.Sign(ratio);
			else
				resist += Mathf.Min(-accel, Grip);
		}
		v += drive * dt;
		float slowDown = resist * dt;
		v = Mathf.Abs(v) <= slowDown ? 0f : v - Mathf.Sign(v) * slowDown;

		// Direction of travel turns by the bicycle model, as far as the grip allows.
		float steerAngle = steer * steering.maxSteerAngle;
		float pathRate = v * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / Wheelbase();
		if (Mathf.Abs(v) > 0.1f)
		{
			float maxRate = Grip / Mathf.Abs(v);
			pathRate = Mathf.Clamp(pathRate, -maxRate, maxRate);
		}
		travel += pathRate * Mathf.Rad2Deg * dt;

		// Slip angle: the nose swings into the turn when steering hard or braking the rear at speed.
		float slipTarget = 0f;
		if (v > DriftMinSpeed && steer != 0f)
		{
			float hard = Mathf.Clamp01((Mathf.Abs(steer) - 0.4f) / 0.6f);
			float fast = Mathf.Clamp01((v - DriftMinSpeed) / (DriftFullSpeed - DriftMinSpeed));
			slipTarget = Mathf.Sign(steer) * MaxSlipAngle * Mathf.Clamp01((hard + handbrake) * fast);
		}
		if (v == 0f)
			slip = 0f;
		else
			slip = Mathf.Lerp(slip, slipTarget, 1f - Mathf.Exp(-SlipResponse * dt));

		// Move.
		float turn = Mathf.DeltaAngle(heading, travel + slip);
		transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
		m_velocity = Quaternion.Euler(0f, travel, 0f) * Vector3.forward * v;
		transform.position += Collide(dt);
		if (Mathf.Abs(v) > 0f)
			v = Mathf.Sign(v) * m_velocity.magnitude;
		Ground();
		if (m_rigidbody != null)
		{
			m_rigidbody.velocity = m_velocity;
			m_rigidbody.angularVelocity = Vector3.up * (turn * Mathf.Deg2Rad / dt);
		}

		int[] vehicle = data.Get(VehicleChannel);
		vehicle[OutSpeed] = (int)(v * 1000f);
		vehicle[OutEngineRpm] = (int)(m_rpm * 1000f);
		vehicle[OutEngineLoad] = (int)(load * 1000f);
		vehicle[OutGear] = m_gear;
	}

	// The move of this step, up to the first collider the body meets ahead: there the velocity into the surface stops
	// and, when faster than ImpactThreshold, is reported as the impact at the hit point.
	Vector3 Collide(float dt)
	{
		Vector3 move = m_velocity * dt;
		float length = move.magnitude;
		if (!m_body)
			m_body = GetComponentInChildren<BoxCollider>();
		BoxCollider body = m_body;
		if (length < 1e-5f || body == null)
			return move;
		Vector3 direction = move / length;
		Vector3 center = body.transform.TransformPoint(body.center);
		// From the body's centre to its surface along the move, and the side rays half a width out.
		Vector3 local = body.transform.InverseTransformDirection(direction);
		Vector3 size = Vector3.Scale(body.size, body.transform.lossyScale);
		float reach = float.PositiveInfinity;
		for (int i = 0; i < 3; i++)
		{
			if (Mathf.Abs(local[i]) > 1e-4f)
				reach = Mathf.Min(reach, 0.5f * Mathf.Abs(size[i]) / Mathf.Abs(local[i]));
		}
		Vector3 side = body.transform.right * (0.4f * Mathf.Abs(size.x));
		RaycastHit nearest = default(RaycastHit);
		bool found = false;
		foreach (Vector3 origin in new[] { center, center - side, center + side })
		{
			RaycastHit hit;
			if (Physics.Raycast(origin, direction, out hit, reach + length) && !hit.collider.transform.IsChildOf(transform) && (!found || hit.distance < nearest.distance))
			{
				nearest = hit;
				found = true;
			}
		}
		if (!found)
			return move;
		Vector3 normal = new Vector3(nearest.normal.x, 0f, nearest.normal.z).normalized;
		float into = -Vector3.Dot(m_velocity, normal);
		if (into <= 0f)
			return move;
		m_velocity += normal * into;
		if (into > ImpactThreshold)
			ReportImpact(-normal * into, nearest.point);
		return direction * Mathf.Max(0f, nearest.distance - reach);
	}

	// Each wheel is grounded on the collider below it, with that collider's ground material.
	void Ground()
	{
		if (!m_groundMaterials)
			m_groundMaterials = FindObjectOfType<VPGroundMaterialManager>();
		for (int a = 0; a < axles.Length; a++)
		{
			for (int side = 0; side < 2; side++)
			{
				VPWheelCollider wheel = side == 0 ? axles[a].leftWheel : axles[a].rightWheel;
				WheelState state = 2 * a + side < wheelState.Length ? wheelState[2 * a + side] : null;
				if (wheel == null || state == null)
					continue;
				RaycastHit hit;
				state.grounded = Physics.Raycast(wheel.transform.TransformPoint(wheel.center), Vector3.down, out hit, wheel.radius + wheel.suspensionDistance + GroundReach);
				state.groundMaterial = state.grounded && m_groundMaterials ? m_groundMaterials.GetGroundMaterial(hit.collider.sharedMaterial) : null;
			}
		}
	}

	// Puts the vehicle at rest at the given pose.
	public void Reposition(Vector3 position, Quaternion rotation)
	{
		transform.position = position;
		transform.rotation = rotation;
		m_velocity = Vector3.zero;
		m_rpm = engine.idleRpm;
		if (m_rigidbody != null)
		{
			m_rigidbody.velocity = Vector3.zero;
			m_rigidbody.angularVelocity = Vector3.zero;
		}
	}

	// Manual: the gear asked for. Automatic: reverse and neutral as asked, otherwise the gearbox picks the forward gear
	// by the engine speed (up near the limiter, down when the lower gear would be well under it).
	int SelectGear(int[] input, int gearCount, float wheelRpm)
	{
		int requested = input[InGear];
		if (gearbox.type != Gearbox.Type.Automatic)
			return Mathf.Clamp(requested, -1, gearCount);
		if (requested < 0)
			return -1;
		if (requested == 0 && input[InAutomaticGear] != AutomaticDrive)
			return 0;
		m_autoGear = Mathf.Clamp(m_autoGear, 1, Mathf.Max(gearCount, 1));
		float limit = engine.rpmLimiterMax;
		if (m_autoGear < gearCount && wheelRpm * GearRatio(m_autoGear, gearCount) * differential.gearRatio > 0.9f * limit)
			m_autoGear++;
		else if (m_autoGear > 1 && wheelRpm * GearRatio(m_autoGear - 1, gearCount) * differential.gearRatio < 0.7f * limit)
			m_autoGear--;
		return m_autoGear;
	}

	// Signed gearbox ratio: negative in reverse (the first gear's ratio), 0 in neutral.
	float GearRatio(int gear, int gearCount)
	{
		if (gearCount == 0 || gear == 0)
			return 0f;
		if (gear < 0)
			return -gearbox.forwardGearRatios[0];
		return gearbox.forwardGearRatios[Mathf.Min(gear, gearCount) - 1];
	}

	float WheelRadius()
	{
		if (axles != null)
		{
			for (int i = axles.Length - 1; i >= 0; i--)
			{
				if (axles[i] != null && axles[i].leftWheel != null && axles[i].leftWheel.radius > 0.01f)
					return axles[i].leftWheel.radius;
			}
		}
		return DefaultWheelRadius;
	}

	// Distance between the first and the last axle, along the vehicle.
	float Wheelbase()
	{
		if (axles != null && axles.Length >= 2)
		{
			VPAxle front = axles[0];
			VPAxle rear = axles[axles.Length - 1];
			if (front != null && rear != null && front.leftWheel != null && rear.leftWheel != null)
			{
				float d = Mathf.Abs(transform.InverseTransformPoint(front.leftWheel.transform.position).z - transform.InverseTransformPoint(rear.leftWheel.transform.position).z);
				if (d > 0.5f)
					return d;
			}
		}
		return DefaultWheelbase;
	}

	static float Yaw(Vector3 direction)
	{
		return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
	}
}

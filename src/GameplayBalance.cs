/*
 * Central tuning values edited in the inspector, reachable as a singleton and also run in edit
 * mode. Several properties switch on GlobalOptions test flags, and the two Evaluate methods
 * combine the scales into zone and track results.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameplayBalance : SingletonBehaviour<GameplayBalance>
{
	/// <summary>
	/// start cars position indexed by slots
	/// </summary>
	[Header("Car start positions")]
	public Vector3[] startPositionOffsets = new Vector3[]{
		new Vector3(-4, 0, 0  ),
		new Vector3( 4, 0, 0  ),
		new Vector3(-4, 0, -6 ),
		new Vector3( 4, 0, -6 )
	};

	[Header("Global Parametrs")]
	public float globalTimeScale = 1f;
	public float pointsScale {
		get {
			return GlobalOptions.scoreTest ? 50 : 1;
		}
	}
	public float distanceScale = 1f;

	[Header("Freestyle")]
	public float freeStyleNormalTimeInMinutes = 240;
	public float freeStyleTestTime = 20;
	public float freeStyleTime {
		get {
			// The normal value is minutes times 60, truncated to int, so 240 gives 14400. With
			// fastTime set, the test value 20 is returned as is.
			return GlobalOptions.fastTime ? freeStyleTestTime : (int)(60 * freeStyleNormalTimeInMinutes);
		}
	}

	[Header("Tracks")]
	public float trackTimeScale = 1;

	public float fastTime {
		get {
			return GlobalOptions.fastTime ? 0.1f : 1f;
		}
	}

	public float lifeConsumeSpeed = 1;
	[Header("Zone")]
	public float zoneTimeScale = 0.25f;
	public float zoneRationalTimeScale = 0.1f; // this how score is penalized by time, greater value mens greater penality (here is a formula z = 1/ (1+tzrt) && score = score * z)
	public float zoneStartBooster = 1.5f;

	[Header("Iniciation")]
	[SerializeField]
	private float _iniciationTime = 10f;
	public bool applyGlobalTimeScaleToIniciation = true;
	public float iniciationTime {
		get {
			if (applyGlobalTimeScaleToIniciation)
			{
				return _iniciationTime * globalTimeScale;
			}
			return _iniciationTime;
		}
	}

	public float EvaluateZone(float distance, float timer, float levelScaleFactor)
	{
		// Example with defaults: distance 100, timer 10 and levelScaleFactor 0 give timeFactor
		// 1/(1+1) = 0.5 and a result of 0.5*100*0.25 = 12.5, or 1.25 when the fastTime flag makes
		// fastTime 0.1.
		float timeFactor = 1f / (1f + timer * zoneRationalTimeScale);
		return globalTimeScale * timeFactor * distance * distanceScale * zoneTimeScale * fastTime * (levelScaleFactor + 1); 
	}

	public float EvaluateTrack(float perfectTime, float levelScaleFactor)
	{
		// levelScaleFactor 0 and perfectTime 60 with default scales give 60 + 5 = 65; the constant
		// 5 is added after all scaling.
		return (levelScaleFactor + 1)* globalTimeScale * trackTimeScale * perfectTime + 5; 
	}

	[Header("Warmap")]
	public int warmapTime = 3;

	[Header("Drift Life Parametrs")]
	public float driftLife = 10f;
	public float lifePerSeconds = 2f;
	public float lifeProtectTime = 5f;

	[Header("Drift Settings")]
	public float minDriftAngle = 15f;
	public float maxDriftAngle = 90f;
	public float minDriftVelocity = 15f;
	public float maxDriftVelocity = 100f;
}

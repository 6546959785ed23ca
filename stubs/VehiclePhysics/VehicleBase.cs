// Stand-in for Vehicle Physics Pro's VehicleBase: the data bus, the per-wheel state and the impact report.
using System;
using UnityEngine;

namespace VehiclePhysics
{
	public abstract class VehicleBase : MonoBehaviour
	{
		public class WheelState
		{
			public GroundMaterial groundMaterial;
			public bool grounded;
		}

		DataBus m_data = new DataBus();

		public DataBus data
		{
			get { return m_data; }
		}

		[NonSerialized]
		public bool disableContactProcessing = true;

		// Raised on a contact while contact processing is enabled; localImpactVelocity and localImpactPosition describe it.
		public event Action onImpact;

		[NonSerialized]
		public Vector3 localImpactVelocity;
		[NonSerialized]
		public Vector3 localImpactPosition;

		[NonSerialized]
		public WheelState[] wheelState = new WheelState[0];

		public Transform cachedTransform
		{
			get { return transform; }
		}

		// A contact of the body, in world space (the vehicle reports its own): it is recorded in local space and onImpact
		// is raised.
		public void ReportImpact(Vector3 worldVelocity, Vector3 worldPosition)
		{
			if (disableContactProcessing)
				return;
			localImpactVelocity = transform.InverseTransformDirection(worldVelocity);
			localImpactPosition = transform.InverseTransformPoint(worldPosition);
			if (onImpact != null)
				onImpact();
		}
	}
}

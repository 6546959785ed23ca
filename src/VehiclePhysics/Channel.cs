/*
 * Channel indices for vehicle data, held as constants: Input 0, Vehicle 1 and Settings 2.
 */
using UnityEngine;

namespace VehiclePhysics
{
	public struct Channel
	{
		public const int Input = 0;    //  Input. Sample/second depends on Physics.IntegrationRate
		public const int Vehicle = 1;  //  Depends on Physics.SimulationRate
		public const int Settings = 2; //  Event driven (Awake, state changes).
	}
}

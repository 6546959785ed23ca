// Stand-in for Vehicle Physics Pro's GroundMaterial (the PhysicMaterial it stands for), with the surface type the game
// added to it.
using System;
using UnityEngine;

namespace VehiclePhysics
{
	[Serializable]
	public class GroundMaterial
	{
		public PhysicMaterial physicMaterial;
		public GroundSurfaceType surfaceType = GroundSurfaceType.Road;
		public VPGroundMarksRenderer marksRenderer;
		public VPGroundParticleEmitter particleEmitter;
	}
}

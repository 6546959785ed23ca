// Stand-in for Vehicle Physics Pro's VPGroundMaterialManager: the scene's list of ground materials, each picked by the
// PhysicMaterial of the collider a wheel stands on (the first is the default).
using UnityEngine;
using VehiclePhysics;

public class VPGroundMaterialManager : MonoBehaviour
{
	public GroundMaterial[] groundMaterials = new GroundMaterial[0];

	public GroundMaterial GetGroundMaterial(PhysicMaterial physicMaterial)
	{
		foreach (GroundMaterial material in groundMaterials)
		{
			if (material != null && material.physicMaterial == physicMaterial)
				return material;
		}
		return groundMaterials.Length > 0 ? groundMaterials[0] : null;
	}
}

/*
 * Amplify Motion quality levels, numbered 0 to 3 in declared order.
 */
namespace AmplifyMotion
{
	public enum Quality
	{
		Mobile,
		Standard,
		Standard_SM3,
		SoftEdge_SM3
	}
}

/*
 * Declares a private flags enum with one bit per state, so states combine with bitwise OR.
 */
using UnityEngine;

public class EnumFlags : MonoBehaviour
{
	[System.Flags]
	private enum Test
	{
		IsJumping = 0x1,		//0001
		IsRunning = 0x2,		//0010
		IsAttacking = 0x4,		//0100
		IsDancing = 0x8,		//1000
		IsFighting = 0x10, 		//10000
		IsSplitting = 0x20		//100000
	}

	private void Awake()
	{
		
	}
}

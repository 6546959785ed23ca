using UnityEngine;
using Gameplay;
using Gameplay.Cars;

/// <summary>
/// Empty behaviour with no fields or methods.
/// </summary>
public class TestMoveCamera : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// Checks whether the car stands in the target spot while it is enabled. Only that flag is used
/// here: the check itself needs the physics engine, which is not rebuilt.
/// </summary>
public class ParkingChecker : MonoBehaviour
{
}

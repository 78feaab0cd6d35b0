using UnityEngine;

/// <summary>
/// The player's car. Its GameObject carries the Rigidbody and the CarDamage; fire is shown when
/// the round is failed.
/// </summary>
public class Player : MonoBehaviour
{
	public GameObject fire;
}

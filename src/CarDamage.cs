using UnityEngine;

/// <summary>
/// The health of the player's car.
/// </summary>
public class CarDamage : MonoBehaviour
{
	public float Health;

	public void DoBounce()
	{
		Health = ALRORIOSingleton<GameManager>.I.PlayerHealth;
	}
}

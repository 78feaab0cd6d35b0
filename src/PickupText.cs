using UnityEngine;

/// <summary>
/// Shows its label when something is picked up, until GameManager reports the pickup.
/// </summary>
public class PickupText : MonoBehaviour, IGameListener
{
	public MenuText Label;

	public void ShowPickup()
	{
		Label.gameObject.SetActive(true);
	}

	public void GamePickup()
	{
		Label.gameObject.SetActive(false);
	}

	public void GameStart() { }
	public void GameRestart() { }
	public void GameStopped() { }
	public void GameWon() { }
	public void GameFailed() { }
}

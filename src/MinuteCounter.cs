using UnityEngine;

/// <summary>
/// Counts the seconds of a round while it is enabled and shows them as m:ss in the MenuText
/// beside it.
/// </summary>
public class MinuteCounter : MonoBehaviour, IGameListener
{
	[HideInInspector]
	public float Seconds;

	void Update()
	{
		Seconds += Time.deltaTime;
		show();
	}

	private void show()
	{
		int whole = (int)Seconds;
		GetComponent<MenuText>().Text = whole / 60 + ":" + (whole % 60).ToString("00");
	}

	public void GameStart()
	{
		Seconds = 0;
		show();
	}

	public void GameRestart()
	{
		GameStart();
	}

	public void GameStopped() { }
	public void GameWon() { }
	public void GameFailed() { }
	public void GamePickup() { }
}

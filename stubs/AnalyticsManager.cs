// Stand-in for the analytics service: prints each event that it would send.
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
	void send(string gameEvent) { Debug.Log("Analytics: " + gameEvent); }

	public void Init() { send("Init"); }
	public void OnStart() { send("Start"); }
	public void OnRestart() { send("Restart"); }
	public void OnLevelWin() { send("LevelWin"); }
	public void OnLevelFailed() { send("LevelFailed"); }
	public void OnPickup() { send("Pickup"); }
	public void OnMoreGamesPressed() { send("MoreGamesPressed"); }
}

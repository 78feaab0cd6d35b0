using UnityEngine;

/// <summary>
/// The screen after the last level: the round's score and, in an online game, the global score.
/// </summary>
public class FinalScoreScreen : MonoBehaviour
{
	public MenuText ScoreLabel;
	public MenuText GlobalScoreLabel;

	public void UpdateGUI()
	{
		ScoreLabel.Text = ALRORIOSingleton<ReferenceManager>.I.scoreSystem.totalScore.ToString();
		bool online = IdNetManager.IsEnabled() && IdNetManager.I.IsOnlineGame();
		GlobalScoreLabel.Text = online ? PlayerPrefs.GetInt(IdNetManager.I.GetAppKey("global_score")).ToString() : string.Empty;
	}
}

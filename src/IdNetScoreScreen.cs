using UnityEngine;

/// <summary>
/// The score screen of a logged-in player: the round's score, the level's best and the global
/// score, as IdNetManager keeps them.
/// </summary>
public class IdNetScoreScreen : MonoBehaviour
{
	public MenuText ScoreLabel;
	public MenuText BestLabel;
	public MenuText GlobalScoreLabel;

	public void UpdateGUI()
	{
		ScoreLabel.Text = ALRORIOSingleton<ReferenceManager>.I.scoreSystem.totalScore.ToString();
		string level = "level_" + ALRORIOSingleton<P_Levels>.I.CurrentLevelNum;
		BestLabel.Text = PlayerPrefs.GetInt(IdNetManager.I.GetAppKey(level)).ToString();
		GlobalScoreLabel.Text = PlayerPrefs.GetInt(IdNetManager.I.GetAppKey("global_score")).ToString();
	}
}

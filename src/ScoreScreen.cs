using UnityEngine;

/// <summary>
/// The score screen of a game without an account.
/// </summary>
public class ScoreScreen : MonoBehaviour
{
	public MenuText ScoreLabel;

	public void UpdateGUI()
	{
		ScoreLabel.Text = ALRORIOSingleton<ReferenceManager>.I.scoreSystem.totalScore.ToString();
	}
}

using UnityEngine;

/// <summary>
/// The score screen of a guest: the account is there but not logged in.
/// </summary>
public class GuestScoreScreen : MonoBehaviour
{
	public MenuText ScoreLabel;

	public void UpdateGUI()
	{
		ScoreLabel.Text = ALRORIOSingleton<ReferenceManager>.I.scoreSystem.totalScore.ToString();
	}
}

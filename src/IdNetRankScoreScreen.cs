using System.Collections.Generic;
using com.dorriren.sync.model;
using UnityEngine;

/// <summary>
/// Shows the logged-in player's place on the leaderboard, which is sorted highest first; "-" when
/// the board is missing or the player is not on it.
/// </summary>
public class IdNetRankScoreScreen : AMenuControlListener
{
	public MenuText RankLabel;

	public void UpdateGUI()
	{
		IdNetManager.I.LoadLeaderBoardList();
	}

	public void ReceiveIdNetUserList(List<IdNetUser> idNetUsers)
	{
		ResultListener(idNetUsers, false);
	}

	public override void ResultListener(List<IdNetUser> idNetUsers, bool failed)
	{
		string nickname = PlayerPrefs.GetString(IdNetManager.I.GetAppKey("nickname"));
		int place = failed || idNetUsers == null ? 0 : idNetUsers.FindIndex(user => user.nickname == nickname) + 1;
		RankLabel.Text = place > 0 ? place.ToString() : "-";
	}
}

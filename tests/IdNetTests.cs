/*
 * Drives the id.net flow through scripted scene commands and checks login, restored progress,
 * score sending, leaderboard ranks and key prefixing. Login and Win wrap the command sequences
 * most tests share. Several tests rely on PlayerPrefs and the server file that SceneTest keeps
 * across scene rebuilds, so a score won before a rebuild is still there after it.
 */
using System;
using UnityEngine;
using Xunit;

public class IdNetTests : SceneTest
{
	static void Login(string nickname, string menu = "MainMenu")
	{
		// Opens the login dialog from MainMenu, naming the menu to show once login succeeds, then
		// submits the nickname in the IDNET dialog.
		Play("IdNetManager OpenLoginDialog MainMenu " + menu, "IDNET Submit " + nickname);
	}

	static void Win(int levelNum, int seconds = 1)
	{
		// The level must be selected before StartGame loads it. In these tests the wait sets the
		// score: bob wins after no wait for 1000, and ann after one second for 999.
		ALRORIOSingleton<P_Levels>.I.SelectLevel(levelNum);
		Play("Menu Activate Hud", "GameManager StartGame", "wait " + seconds, "GameManager OnWin");
	}

	[Fact]
	public void AwakeLogsInAutomaticallyAndRestoresProgress()
	{
		Login("ann");
		Win(0);
		// With the local key gone, the rebuilt scene's first frame must log in by itself and pull
		// the progress back: two unlocked levels and the 999 score.
		PlayerPrefs.DeleteKey("parkingOnlineCurrentLevelGui");
		Scene();
		PlayerLoop.Run(0);
		Assert.True(IdNet.IsOnlineGame());
		Assert.Equal(2, ALRORIOSingleton<P_Levels>.I.GetUnlockedLevelCount());
		Assert.Equal(999, PlayerPrefs.GetInt("parkinglevel_0"));
	}

	[Fact]
	public void LoginShowsAskedMenuAndMarksOnlineGame()
	{
		Play("IdNetManager OpenLoginDialog MainMenu Hud");
		Assert.False(Shown("MainMenu"));
		Play("IDNET Submit ann");
		Assert.True(IdNet.IsLogedIn() && IdNet.IsOnlineGame() && Shown("Hud"));
		IdNet.StartGame(false);
		Assert.False(IdNet.IsOnlineGame());
	}

	[Theory]
	[InlineData(null)]
	[InlineData("")]
	public void FailedLoginShowsCallingScreenAgain(string nickname)
	{
		Play("IdNetManager OpenRegisterDialog MainMenu");
		Assert.Contains("register dialog", Output);
		var dialog = GameObject.Find("IDNET").GetComponent<SampleClassLibrary.IdnetReceiver>();
		// A null case cancels the dialog and an empty one submits an empty nickname; both must
		// fall back to MainMenu.
		if (nickname == null) dialog.Cancel(); else dialog.Submit(nickname);
		Assert.True(Shown("MainMenu"));
		Assert.False(IdNet.IsLogedIn() || IdNet.IsOnlineGame());
	}

	[Fact]
	public void OnlineWinSendsScoresAndShowsRank()
	{
		Login("bob");
		Win(0, 0);
		IdNet.LogOff();
		Login("ann", "Hud");
		Win(0);
		Assert.True(Shown("ScoreScreenIdNet"));
		// bob's 1000 beats ann's 999, so ann's score, best and global labels all read 999 and she
		// ranks second.
		Assert.Equal(new[] { "999", "999", "999", "2" }, new[] { Label("Score"), Label("Best"), Label("Global"), Label("Rank") });
		Play("IdNetManager OpenLeaderBoardDialog");
		Assert.Contains("id.net leaderboard: bob 1000, ann 999", Output);
	}

	[Fact]
	public void LevelScoreKeepsBestAndGlobalScoreAddsTheGain()
	{
		PlayerPrefs.SetInt("parkinglevel_2", 500);
		// The stored best of 500 beats 420, so 500 is returned, kept and copied to the _OLD key.
		// Sending 650 then raises the global score by the gain 650 − 500 = 150, to 1150. Sending
		// 600 does not beat 650, so the gain is 0.
		Assert.Equal(500, IdNet.SendLevelScore(2, 420));
		Assert.Equal(500, PlayerPrefs.GetInt("parkinglevel_2_OLD"));
		PlayerPrefs.SetInt("parkingglobal_score", 1000);
		IdNet.SendGlobalScore(2, IdNet.SendLevelScore(2, 650));
		Assert.Equal(1150, PlayerPrefs.GetInt("parkingglobal_score"));
		IdNet.SendGlobalScore(2, IdNet.SendLevelScore(2, 600));
		Assert.Equal(1150, PlayerPrefs.GetInt("parkingglobal_score"));
	}

	[Fact]
	public void DataRetrievedShowsPendingMenuOrLoadsMenuScene()
	{
		Login("ann", "ScoreScreenIdNet");
		Assert.True(Shown("ScoreScreenIdNet"));
		Assert.Throws<FormatException>(() => IdNet.DataRetrieved("parkinglevel_count", "two", false));
		Menu.Instance.Activate("Hud");
		PlayerPrefs.DeleteKey("parkingOnlineCurrentLevelGui");
		IdNet.DataRetrieved("parkinglevel_0", "x", false);
		Assert.True(Shown("ScoreScreenIdNet"));
		IdNet.Menu = null;
		// With no pending menu, retrieving the level count loads the Menu scene instead.
		IdNet.DataRetrieved("parkinglevel_count", "1", false);
		Assert.Contains("LoadLevel Menu", Output);
	}

	[Fact]
	public void ResetLevelsKeepsLoginAndLogOffKeepsLocalCount()
	{
		Login("ann");
		Win(0);
		IdNet.ResetLevels();
		Assert.True(IdNet.IsLogedIn());
		Assert.False(IdNet.IsOnlineGame());
		Assert.Equal(1, ALRORIOSingleton<P_Levels>.I.LevelUnlockedCnt);
		Assert.False(PlayerPrefs.HasKey("parkinglevel_0"));
		// Logging in again after the reset gets level 0 back as 0 rather than 999.
		Login("ann");
		Assert.Equal(0, PlayerPrefs.GetInt("parkinglevel_0", -1));
		PlayerPrefs.SetInt("LocalCurrentLevelGui", 3);
		IdNet.LogOff();
		Assert.False(IdNet.IsLogedIn());
		Assert.Equal(3, PlayerPrefs.GetInt("LocalCurrentLevelGui"));
	}

	[Fact]
	public void LeaderBoardIsRequestedOnceInTwentySeconds()
	{
		var rank = ALRORIOSingleton<IdNetRankScoreScreen>.I;
		Login("ann");
		Win(0);
		IdNet.LoadLeaderBoardRequest(rank);
		Assert.Equal("1", rank.RankLabel.Text);
		PlayerPrefs.SetString("parkingnickname", "bob");
		IdNet.SendGlobalScore(0, 5000);
		PlayerPrefs.SetString("parkingnickname", "ann");
		// bob's 5000 now outranks ann. Still, this request and the one for a fresh screen get rank
		// 1 from the list already loaded; only LoadLeaderBoardList fetches it again and updates
		// the first screen.
		IdNet.LoadLeaderBoardRequest(rank);
		Assert.Equal("1", rank.RankLabel.Text);
		var second = new GameObject("Second").AddComponent<IdNetRankScoreScreen>();
		second.RankLabel = new GameObject("SecondRank").AddComponent<MenuText>();
		IdNet.LoadLeaderBoardRequest(second);
		Assert.Equal("1", second.RankLabel.Text);
		IdNet.LoadLeaderBoardList();
		Assert.Equal("2", rank.RankLabel.Text);
	}

	[Fact]
	public void AppKeyIsPrefixedAndQuitRemovesFirstLaunch()
	{
		IdNet.MainApplicationId = "abc";
		Assert.Equal("abclevel_3", IdNet.GetAppKey("level_3"));
		PlayerPrefs.SetInt("abcFIRST_LAUNCH", 1);
		PlayerLoop.Quit();
		Assert.False(PlayerPrefs.HasKey("abcFIRST_LAUNCH"));
	}
}

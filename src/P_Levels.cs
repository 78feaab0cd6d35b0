using System;
using UnityEngine;

/// <summary>
/// The levels of the game: which one is played and how many are unlocked. Levels are numbered
/// from 0, and level N is unlocked while N is below LevelUnlockedCnt.
/// </summary>
public class P_Levels : MonoBehaviour
{
	public GameObject[] Levels;
	public int CurrentLevelNum;
	public int LevelUnlockedCnt = 1;

	private Vector3 startPosition;

	void Start()
	{
		startPosition = ALRORIOSingleton<ReferenceManager>.I.player.transform.position;
		LoadLevelsData();
	}

	public void SelectLevel(int levelNum)
	{
		if (levelNum >= 0 && levelNum < LevelUnlockedCnt)
		{
			CurrentLevelNum = levelNum;
		}
	}

	/// <summary>
	/// Shows the selected level, hides the others and gives the player control from the start.
	/// </summary>
	public void DoLoadSelectedLevel()
	{
		for (int i = 0; i < Levels.Length; i++)
		{
			Levels[i].SetActive(i == CurrentLevelNum);
		}
		ResetPlayer();
		ALRORIOSingleton<GameManager>.I.EnablePlayer();
	}

	/// <summary>
	/// True when the level just won is the last one. Otherwise the next level is unlocked and saved.
	/// </summary>
	public bool OnLevelComplete()
	{
		if (CurrentLevelNum == Levels.Length - 1)
		{
			return true;
		}
		LevelUnlockedCnt = Math.Max(LevelUnlockedCnt, CurrentLevelNum + 2);
		PlayerPrefs.SetInt(levelsKey(), LevelUnlockedCnt);
		return false;
	}

	public int GetUnlockedLevelCount()
	{
		return LevelUnlockedCnt;
	}

	/// <summary>
	/// The first level is always unlocked, also when a new account's saved count is 0.
	/// </summary>
	public void LoadLevelsData()
	{
		LevelUnlockedCnt = Math.Max(1, PlayerPrefs.GetInt(levelsKey(), 1));
	}

	/// <summary>
	/// An online game keeps its count under the app's key, which DataRetrieved fills.
	/// </summary>
	private string levelsKey()
	{
		if (IdNetManager.IsEnabled() && IdNetManager.I.IsOnlineGame())
		{
			return IdNetManager.I.GetAppKey("OnlineCurrentLevelGui");
		}
		return "LocalCurrentLevelGui";
	}

	/// <summary>
	/// Puts the player back at the start and stops it.
	/// </summary>
	public void ResetPlayer()
	{
		Player player = ALRORIOSingleton<ReferenceManager>.I.player;
		player.transform.position = startPosition;
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
}

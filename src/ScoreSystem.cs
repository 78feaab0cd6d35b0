using System;
using UnityEngine;

/// <summary>
/// Works the round's score out from its time: MaxScore less a point a second, never below 0.
/// </summary>
public class ScoreSystem : MonoBehaviour
{
	public int MaxScore = 1000;
	[HideInInspector]
	public int totalScore;

	public void ScoreWorkOutNew()
	{
		totalScore = Math.Max(0, MaxScore - (int)ALRORIOSingleton<MinuteCounter>.I.Seconds);
	}
}

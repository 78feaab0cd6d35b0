using System.Collections.Generic;
using com.dorriren.sync.model;
using UnityEngine;

/// <summary>
/// Takes the leaderboard that IdNetManager.LoadLeaderBoardRequest loads.
/// </summary>
public abstract class AMenuControlListener : MonoBehaviour
{
	public abstract void ResultListener(List<IdNetUser> idNetUsers, bool failed);
}

using UnityEngine;

/// <summary>
/// Holds the scene's player car and score system for the other scripts.
/// </summary>
public class ReferenceManager : MonoBehaviour
{
	public Player player;
	public ScoreSystem scoreSystem;
}

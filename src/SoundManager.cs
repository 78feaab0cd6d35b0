using UnityEngine;

/// <summary>
/// Plays the sounds of the end of a round and of a pickup.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance { get; private set; }

	public AudioSource GameCompleted;
	public AudioSource GameWin;
	public AudioSource GameFail;
	public AudioSource GamePickup;

	void Awake()
	{
		Instance = this;
	}

	public void PlayGameCompleted() { GameCompleted.Play(); }
	public void PlayGameWin() { GameWin.Play(); }
	public void PlayGameFail() { GameFail.Play(); }
	public void PlayGamePickup() { GamePickup.Play(); }
}

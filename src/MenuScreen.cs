using UnityEngine;

/// <summary>
/// A screen of the menu; Active shows or hides its GameObject.
/// </summary>
public class MenuScreen : MonoBehaviour
{
	public bool Active
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}
}

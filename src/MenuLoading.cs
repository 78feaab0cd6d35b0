using UnityEngine;

/// <summary>
/// Loads the menu scene.
/// </summary>
public class MenuLoading : MonoBehaviour
{
	public static MenuLoading Instance { get; private set; }

	public string MenuScene = "Menu";

	void Awake()
	{
		Instance = this;
	}

	public void Load()
	{
		Application.LoadLevel(MenuScene);
	}
}

using UnityEngine;

/// <summary>
/// Shows one MenuScreen at a time, by the name of its GameObject.
/// </summary>
public class Menu : MonoBehaviour
{
	public static Menu Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// IdNetManager shows the menu asked for after a login through this.
		if (IdNetManager.IsEnabled())
		{
			IdNetManager.I.Menu = this;
		}
	}

	public void Activate(string screenName)
	{
		foreach (MenuScreen screen in Resources.FindObjectsOfTypeAll(typeof(MenuScreen)))
		{
			screen.Active = screen.name == screenName;
		}
	}
}

using UnityEngine;

/// <summary>
/// Gives the scene's one T. It is looked up once, inactive objects included, so a screen can be
/// filled before it is shown.
/// </summary>
public class ALRORIOSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T I
	{
		get
		{
			if (instance == null)
			{
				Object[] found = Resources.FindObjectsOfTypeAll(typeof(T));
				instance = found.Length > 0 ? (T)found[0] : null;
			}
			return instance;
		}
	}
}

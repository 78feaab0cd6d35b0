using UnityEngine;

/// <summary>
/// A label of a screen.
/// </summary>
public class MenuText : MonoBehaviour
{
	public string Text;
}

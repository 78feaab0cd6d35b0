using UnityEngine;

/// <summary>
/// A clickable control of a screen; it takes clicks only while enabled.
/// </summary>
public class MenuControl : MonoBehaviour
{
}

/// <summary>
/// The type of GameManager's round checks; nothing uses them.
/// </summary>
public class BC
{
}

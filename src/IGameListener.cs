/// <summary>
/// Hears the state changes of a round from GameManager while its component is enabled.
/// </summary>
public interface IGameListener
{
	bool enabled { get; }

	void GameStart();
	void GameRestart();
	void GameStopped();
	void GameWon();
	void GameFailed();
	void GamePickup();
}

/// <summary>
/// State of a battle round; its int crosses the network in LevelDirector's event 5.
/// </summary>
public enum GameState {
	PLAYING,
	WIN,
	LOSE
}

/// <summary>
/// The game modes. The old int store (Persistence "gameMode") used 0 normal, 1 survival, 2 hard;
/// ANY is for definitions that fit every mode.
/// </summary>
public enum GameMode
{
	NORMAL = 0,
	SURVIVAL = 1,
	HARD = 2,
	ANY = 3
}

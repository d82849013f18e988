/// <summary>
/// Which set of levels is played; a level chosen from a pack plays as Main.
/// </summary>
public enum GameMode
{
	Main,
	Daily,
	Fetched
}

/// <summary>
/// The difficulty of a match, stored as 0, 1 and 2 under "gameMode".
/// </summary>
public enum GameType
{
    easy,
    medium,
    hard
}

/// <summary>
/// What each player scored in the last minigame, by kind of score.
/// </summary>
public static class PlayerScores
{
	private static int[,] _scores = new int[2, 4];

	public static void SetScore(ScoreType type, PlayerColor player, int value)
	{
		_scores[(int)type, (int)player] = value;
	}

	public static int GetScore(ScoreType type, PlayerColor player)
	{
		return _scores[(int)type, (int)player];
	}
}

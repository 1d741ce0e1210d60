using UnityEngine;

/// <summary>
/// Plays a minigame's part on a placeholder map: the messages the framework sends to a map, and
/// what a minigame does on them.
/// </summary>
public class PlaceholderMinigame : MonoBehaviour
{
	void StartIntro() { GameManager.StartPlaying(); }
	void SkipIntro() { GameManager.StartPlaying(); }
	void OnTouchOne0() { Score(PlayerColor.Red); }
	void OnTouchOne1() { Score(PlayerColor.Blue); }
	void OnTouchOne2() { Score(PlayerColor.Green); }
	void OnTouchOne3() { Score(PlayerColor.Yellow); }

	void Score(PlayerColor color)
	{
		LorraTix.gameManager.UpdateScoreForPlayer(color, PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.Diamonds, color) + 1);
	}

	void OnTimerEnd()
	{
		GameManager.ShowWinner();
	}
}

/*
 * Coordinates a four-player flower mini-game. While the game runs, each frame it pushes player
 * points to GameManager and drives AI for non-human colour slots. The game ends when every
 * FlowerPlayer reports finished or the timer runs out. PlayFlower triggers the shared Flower bloom
 * in a player's colour, and GetScore hands out placing points.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowerGameManager: LorraTix {
    public List<FlowerPlayer> player = new List<FlowerPlayer>();
    List<FlowerPlayer> sorted = new List<FlowerPlayer>();

    public Flower flower;

    static FlowerGameManager Instance = null;
    
	int[] _scores = new int[] {400, 300, 200, 100};
	int _score = 0;

    FlowerSettings settings;

    public FlowerGameManager() {
        // AllPlayersFinished reads its player list through this static Instance.
        Instance = this;
    }

    public void Start() {
        RenderSettings.ambientLight = Color.black;
        settings = GetComponent<FlowerSettings>();

        for (int i = 0; i < player.Count; i++) {
            sorted.Add(player[i]);
            if (settings.desynchronization)
                player[i].Dsync();
            if (!backward())
                player[i].SetMinSpeed(0);
        }
    }

    public float GetAILevel() {
        return LorraTix.gameManager.valAI;
    }

    public bool ShowText() {
        return settings.textOverLights;
    }

    public bool backward() {
        return settings.backward;
    }

    public void Update() {
        if (GameManager.IsPaused() || !GameManager.IsMiniGameStarted() || GameManager.IsMiniGameFinished())
            return;

        UpdatePoints();

        for (int i = 0; i < player.Count; i++) {
            // Player index i is treated as PlayerColor i, so the list order must match colour
            // order.
            if (!PlayerManager.GetPlayerByColor((PlayerColor)i).IsHumanPlayer) {
                player[i].AIPlay();
            }
        }
    }

    #region EventsHandling

    void OnLetsGo() {
    }

    void OnTouchOne0() { player[0].OnPress(); }
    void OnTouchOne1() { player[1].OnPress(); }
    void OnTouchOne2() { player[2].OnPress(); }
    void OnTouchOne3() { player[3].OnPress(); }

    void OnTimerEnd() {
        for (int i = 0; i < player.Count; i++) {
            // Each player gets ifNotFinished before EndMazeRace pushes the final points and shows
            // the winner.
            player[i].ifNotFinished();
        }
        EndMazeRace();
    }

    void OnPause() {
    }

    void OnResume() {
    }
    #endregion

    public bool AllPlayersFinished() {
        foreach (FlowerPlayer player in Instance.player) {
            if (!player.isFinished) {
                return false;
            }
        }

        return true;
    }

    public void CheckFinishCondition() {
        if (AllPlayersFinished()) {
            EndMazeRace();
        }
    }

    public void EndMazeRace() {
        UpdatePoints();
        GameManager.EndMiniGame();
        GameManager.ShowWinner();
    }

    public void UpdatePoints() {
        GameManager.UpdateList(player[0].points, player[1].points, player[2].points, player[3].points);
    }

    public void PlayFlower(int ID) {
        flower.SetColor(ID);
        flower.play = true;

    }

	public int GetScore()
	{
		// Successive calls return 400, 300, 200, then 100, so the first caller gets the highest
		// score.
		int a = _scores[_score];
		_score++;
		return a;
	}
}

/*
 * Bomb purchase button of one corner. A touch by a human player in phase 1 goes to
 * GuiCorner.OnBombButtonClick, which charges for the bomb and calls LounchBomb on success.
 * LounchBomb ends the game, with this corner's colour, only when the game state says it should
 * finish. SetBomb shows the bomb cost and a green or red background depending on whether the
 * player can pay.
 */
using UnityEngine;

public class GuiBombButton : CornerButton {

    /// <summary>
    /// Set only in LounchBomb, when the game is finished; nothing here clears it.
    /// </summary>
    private bool bombBought;

    public GuiCorner Corner
    {
        get;
        set;
    }

    public CoinsDisplay CoinsNo;

    public GameObject GreenBackground;
    public GameObject RedBackground;

    public override void OnTouch()
    {
        if(TowerDefense.GetPhase() == 1 && TowerDefense.IsHumanPlayer(Corner.Color))
            BuyBomb();
    }

    public void BuyBomb()
    {
        this.Corner.OnBombButtonClick(this);
    }

    public bool IsBombBought()
    {
        return bombBought;
    }

    public void LounchBomb(PlayerColor player)
    {
        TdGameState state = GameState.GetState();
        // Starts true and is passed by ref; its value after the call is not used here.
        bool resultSoFar = true;

        if (state.CheckShouldFinish(ref resultSoFar))
        {
            bombBought = true;
            DebugLayer.SendLog("Bomb has been launched", DebugLayer.MessagePriority.LEVEL_ALL);
            // The colour passed is this corner's colour, not the player argument.
            TowerDefense.FinishTD(TowerDefense.GameEndState.Undefined, Corner.Color);
        }
    }

    public void SetBomb()
    {
        TdGameState state = GameState.GetState();
        int cost = state.BombCost();
        CoinsNo.SetCoins(cost);
        if (Corner.UpgradePanel.CanPlayerPay(cost))
        {
            GreenBackground.SetActive(true);
            RedBackground.SetActive(false);
        }
        else
        {
            GreenBackground.SetActive(false);
            RedBackground.SetActive(true);
        }
    }
}

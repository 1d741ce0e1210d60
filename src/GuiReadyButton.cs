/*
 * Ready toggle and avatar of one corner. OnTouch only returns; OnClick does the work, toggling
 * Ready before phase 3 and continuing phase 3 after it. InitGameInfo puts the player's large
 * avatar texture on Avatar.
 */
using UnityEngine;

public class GuiReadyButton : CornerButton {

    public GuiCorner MyCorner;


    public GameObject ReadyLight;
    public GameObject UnreadyLight;

    bool Ready;

    public override void InitGameInfo()
    {
        Player player = PlayerManager.GetPlayerByColor(MyCorner.Color);
        TdAI AI = GameState.GetState().GetAI(MyCorner.Color);
        // The texture is set only for an existing player whose AI is missing or lacks the Inactive
        // feature; otherwise the Avatar reference is set to null.
        if (player != null && (AI==null || (!AI.AIHasFeature(AIAttackType.Inactive))))
        {
            Texture MyTextureAvatar = PlayerManager.GetAvatarTextureForPlayer(player.Color, TextureType.Big);
            Avatar.renderer.material.SetTexture("_MainTex", MyTextureAvatar);
        }
        else
        {
            Avatar = null;
        }
    }

    public bool IsReady()
    {
        return Ready;
    }

    public override void OnTouch()
    {
        if (!TowerDefense.IsHumanPlayer(MyCorner.Color))
            return;
    }

    public void OnClick()
    {
        if (MyCorner.UpgradePanel.Visible)
            return;

        if (!TowerDefense.IsHumanPlayer(MyCorner.Color))
            return;


        // count as ready if still in tag selecting mode
        if (TowerDefense.GetPhase() < 3)
        {
            SwitchState();
        }
        else
        {
            TDPhase3.AutoContinue();
        }
    }

    /// <summary>
    /// Turning ready plays a sound; turning unready does not.
    /// </summary>
    public void SwitchState()
    {
        if (Ready)
        {
            SetUnReady();
        }
        else
        {
            SetReady();
            AudioManager.PlayClip(Resources.Load("Spending/test10") as AudioClip);
        }
    }

    /// <summary>
    /// The lights switch only on a state change, but TowerDefense.OnReadyButtonClick is called on
    /// every SetReady, even when already ready.
    /// </summary>
    public void SetReady()
    {
        if (Ready == false)
        {
            UnreadyLight.SetActive(false);
            ReadyLight.SetActive(true);
        }

        Ready = true;

        TowerDefense.OnReadyButtonClick();
    }


    /// <summary>
    /// Unlike SetReady, this sends no notification to TowerDefense.
    /// </summary>
    public void SetUnReady()
    {
        if (Ready == true)
        {

            UnreadyLight.SetActive(true);
            ReadyLight.SetActive(false);
        }

        Ready = false;
    }

    public GameObject Avatar;
}

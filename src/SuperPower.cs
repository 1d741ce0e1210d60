/*
 * Drives a corner's super-power button, which shares its touch with the ready button. A tap
 * records the press time, and OnClick treats a touch without a long press as a ready click.
 * Holding in phase 1 while the power is ready unreadies the driver, fills a red radial bar after a
 * latency, and fires the super power once the bar is full. FillSuperPowerBar takes a charge level
 * from outside. While the power is active, the red bar shows the remaining duration.
 */
using UnityEngine;

public class SuperPower : CornerButton {

    #region fields
    public UILabel DoubleClickLabel;
    public UIAtlas powerBarAtlas;
    public UISprite powerBar;
    private UISprite redPowerBar;
    private float _clickTimer = 0;                    
    private TdGameState state;
    private float val;
    public GuiCorner Corner { get; set; }
    
    private const float CLICK_TIMER_TRESHHOLD = 2f;
    private const float LATENCY = 0.75f;
    private bool longPress = false;
    #endregion

    #region Awake method
    private void Awake() {
        // Builds the red overlay bar at runtime as a sibling of this button. It copies the
        // button's layer and local transform so both sprites overlap.
        GameObject redBar = new GameObject();
        redBar.name = "RedSuperPower";
        redBar.layer = gameObject.layer;
        redBar.transform.parent = transform.parent;
        Vector3 position = transform.localPosition;
        redBar.transform.localPosition = position;
        redBar.transform.localScale = transform.localScale;
        redBar.transform.localRotation = transform.localRotation;

        redPowerBar = redBar.AddComponent<UISprite>();

        // A radial filled sprite that starts empty; both bars are inverted so that they fill the
        // same way.
        redPowerBar.depth = 2;
        redPowerBar.type = UISprite.Type.Filled;
        redPowerBar.fillDirection = UISprite.FillDirection.Radial360;
        redPowerBar.fillAmount = 0.0f;
        redPowerBar.atlas = powerBarAtlas;
        redPowerBar.spriteName = "loading_red";
        redPowerBar.invert = true;
        powerBar.invert = true;
        HideLabel();
    }
    #endregion

    #region button methods
    /// <summary>
    /// methods which listens only single click on super Power button
    /// </summary>
    public override void OnTouch()
    {
        if ( (Corner.UpgradePanel.Visible) || !TowerDefense.IsHumanPlayer( Corner.Color ) )
            return;

        // A zero value means no press has been recorded, and OnLongPress ignores holds until this
        // is set.
        _clickTimer = Time.time;
    }

    public void OnClick() {
        if ((Corner.UpgradePanel.Visible) || !TowerDefense.IsHumanPlayer(Corner.Color))
            return;
        // Skips the ready click while a long press is marked.
        if (!longPress)
            Corner.Driver.ReadyButton.OnClick();
    }

    /// <summary>
    /// methods which listens only long press / double click on super Power button
    /// </summary>
    protected override void OnLongPress( int RepeatCounter )
    {
        if ( ( TowerDefense.GetPhase() != 1 )           ||
            !TowerDefense.IsHumanPlayer( Corner.Color ) ||
            ( IsSuperPowerActivated() )                 ||
            ( Corner.UpgradePanel.Visible ) ) {
            return;
        }
       
        if ( !IsSuperPowerReady() )
        {
            return; 
        }
        if ( _clickTimer != 0 )
        {
            // After 0.25 s of holding (0.75 / 3), a ready driver is set unready.
            if ( Time.time - _clickTimer > LATENCY * ( 1.0f / 3.0f ) ) {
                if ( Corner.Driver.IsReady() ) {
                    Corner.Driver.SetUnready();
                }
            }
            // After 2.75 s (2 + 0.75) the bar is forced full and the super power fires. The guard
            // above stops further repeats once IsSuperPowerActivated returns true.
            if ( Time.time - _clickTimer > CLICK_TIMER_TRESHHOLD + LATENCY )
            {
                DebugLayer.SendLog( "SuperPower bar filled with: " + redPowerBar.fillAmount, DebugLayer.MessagePriority.LEVEL_2 );
                
                redPowerBar.fillAmount = 1.0f;
                Corner.OnSuperPowerButtonClick();
            }
            else if ( Time.time - _clickTimer > LATENCY )
            {
                // The sound plays once per hold, on the first repeat past the latency.
                if ( !longPress ) {
                    AudioManager.PlayClip( Resources.Load( "Spending/superPower" ) as AudioClip );
                }
                longPress = true;
                // The fill grows by half per second from the end of the latency. For example, 1.75
                // s after the tap gives (1.75 - 0.75) / 2 = 0.5.
                val = ( Time.time - ( _clickTimer + LATENCY ) ) * ( 1.0f / 2.0f );
                val = Mathf.Clamp( val, 0.0f, 1.0f );
                redPowerBar.fillAmount = val;
                if ( redPowerBar.spriteName != "loading_red" )
                    redPowerBar.spriteName = "loading_red";
                if ( redPowerBar.transform.localScale != Vector3.one * 5.1f )
                    redPowerBar.transform.localScale = Vector3.one * 5.1f;
            }
        }
    }

    protected override void OnReleaseAsButton() {
        // An active power keeps its bar; otherwise any partial charge is dropped on release.
        if ( !IsSuperPowerActivated() ) {
            redPowerBar.fillAmount = 0;
        }
        longPress = false;
    }

    protected override void OnRelease()
    {    	
        OnReleaseAsButton();		
    }
    #endregion

    #region Superpower specific
    public bool IsSuperPowerActivated() {
        TdGameState gameState = GameState.GetState();
        return gameState.PlayerObjects[ ( int ) Corner.Planet.MyColor ].IsSuperpowerActive();
    }

    private bool IsSuperPowerReady() {
        TdGameState gameState = GameState.GetState();
        return gameState.PlayerObjects[(int)Corner.Planet.MyColor].IsSuperpowerReadyToUse();
    }

    private float GetSuperPowerLengthState() {
        TdGameState gameState = GameState.GetState();
        TdPlayerDef player = gameState.PlayerObjects[(int)Corner.Planet.MyColor];
        float spState = 0.0f;
        // Remaining waves plus one, divided by the power's length. For example, limit 5 at wave 4
        // with length 4 gives (1 + 1) / 4 = 0.5.
        spState = player.SuperpowerValidLimit - gameState.GetWaveId();
        spState = ( spState + 1.0f ) / player.GetSuperpowerLength( player.GetActualSuperpower() );
        return spState;
    }

    public void HideLabel() {
        DoubleClickLabel.enabled = false;
    }

    public void ShowLabel() {
        DoubleClickLabel.enabled = true;
    }

    public void SuperPowerBarGlow() {
        HideLabel();
        redPowerBar.spriteName = "loading_red_glow";
        redPowerBar.transform.localScale = Vector3.one * 5.8f;
    }

    public bool IsSuperPowerFilled()
    {
        // The glow sprite name also serves as the flag for a full bar.
        return redPowerBar.spriteName == "loading_red_glow";
    }

    public void FillSuperPowerBar( float val )
    {
        powerBar.fillAmount = val;
        // The double-click hint appears only at exactly 1.0.
        if ( powerBar.fillAmount == 1.0f ) {
            ShowLabel();
        }
        if ( IsSuperPowerActivated() )
        {
            redPowerBar.fillAmount = GetSuperPowerLengthState();
            DebugLayer.SendLog( " red bar fillAmount == " + GetSuperPowerLengthState() );
            SuperPowerBarGlow();
        }
        else
        {
            // When the power is inactive, the red bar goes back to empty, to its plain sprite and
            // to scale 5.1.
            redPowerBar.fillAmount = 0.0f;
            redPowerBar.spriteName = "loading_red";
            redPowerBar.transform.localScale = Vector3.one * 5.1f;
        }
    }
    #endregion
}

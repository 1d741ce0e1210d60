/*
 * Runs the player selection screen. Four colored corners let each slot switch between human and
 * computer, pick an avatar from a shared circle of items, and edit a name. ScrPlayer shares the
 * circle with the corners, styles their backgrounds, and on Back or Next saves the players, waits
 * out the exit animation, then opens the home screen or the next screen for the game mode. Each
 * corner keeps its picked circle item and Player data in step, while ScrPlayerCircleItem shows a
 * colored podest under a taken avatar.
 */
using UnityEngine;
using System;
using System.Collections;


public class ScrPlayer : LorraTix {
	
	public ScrPlayerCorner[] playerCorner;
	public PlayersCircleItems CircleItems;
    public UIAtlas _atlas;

    public Texture2D[] podestTex = new Texture2D[4];

	private enum Buttons {
		Back = 0,
		Next = 1
	}

	public void OnPlay() {		
		StartCoroutine( PlayerOff( Buttons.Next ) );
	}

	public void OnBack() {
		LorraTix.scrPanel.circle.animation.CrossFade( "CircleFullOff" );
		StartCoroutine( PlayerOff( Buttons.Back ) );
	}

	/// <summary>
	/// Players are saved before the exit animation so the next screen reads the current choices.
	/// The wait uses the clip's own length, so Hide runs only after it finishes.
	/// </summary>
	private System.Collections.IEnumerator PlayerOff( Buttons button ) {
        PlayerManager.SavePlayers();

        animation.CrossFade( "PlayerOff" );

        yield return new WaitForSeconds(animation["PlayerOff"].length);
		
		Hide ();
		switch( button ) {
			case Buttons.Back:
				LorraTix.scrHome.Show();
				break;
			case Buttons.Next:
                // All four corners are refreshed in the picking state before leaving, which also
                // fills in default names and avatar displays.
                GameManager.CheckIfAvatarNull();
                int j = 0;
                while( j < 4 ) {
                    playerCorner[j].Refresh( true );
                    j++;
                }
                if( GameManager.IsTowerDefenceOn() ) {
                    LorraTix.scrGameModeSelect.Show();
                } else if( GameManager.IsFPGsingleModeOn() ) {
                    // FPGSingle is called for each map whose name matches the configured single
                    // game.
                    foreach( Map map in MapManager.Instance.mapList ) {
                        if( map.name == BuildSettings.Instance.FPGSingleGame ) {
                            LorraTix.scrGames.FPGSingle( map );
                        }
                    }
                } else {
                    LorraTix.scrGames.Show();
                }
                break;
		}
	}
	
	public override void Awake() {
        LorraTix.scrPlayer = this;
        base.Awake();
        // Each corner gets the same item collection, which Refresh uses to find the circle item
        // for a player's avatar type.
        foreach( ScrPlayerCorner corner in playerCorner ) {
            corner.items = CircleItems;
        }
    }

    public void SetupPlayerScreen() {
        if( GameManager.IsTowerDefenceOn() ) {                
            _atlas = Resources.Load( "ngui_atlases/scr_player", typeof( UIAtlas ) ) as UIAtlas;
        } else {
            _atlas = Resources.Load( "ngui_atlases/scr_player_FPG", typeof( UIAtlas ) ) as UIAtlas;

            foreach(ScrPlayerCorner corner in playerCorner) {
                corner.Description = null;
                Resources.UnloadAsset(corner.Description);
            }
        }

        // Corner slots are fixed by index: 0 red, 1 blue, 2 green, 3 yellow. Each background gets
        // a new sprite from the atlas chosen above.
        UISprite red            = playerCorner[0].Background.AddComponent<UISprite>();
        red.atlas	            = _atlas;
        red.spriteName			= "gui_playerSel_bgRED";

        UISprite blue           = playerCorner[1].Background.AddComponent<UISprite>();
        blue.atlas			    = _atlas;
        blue.spriteName			= "gui_playerSel_bgBLUE";

        UISprite green          = playerCorner[2].Background.AddComponent<UISprite>();
        green.atlas			    = _atlas;
        green.spriteName		= "gui_playerSel_bgGREEN";

        UISprite yellow         = playerCorner[3].Background.AddComponent<UISprite>();
        yellow.atlas    	    = _atlas;
        yellow.spriteName		= "gui_playerSel_bgYELLOW";
    }

    public override void Show() {
        base.Show();
        
        RefreshCorners();

        animation.Play( "PlayerOn" );
    }

    private void RefreshCorners() {
        for( int i = 0; i < 4; i++ ) {
            playerCorner[i].checkBox.gameObject.SetActive( true );
            // The checkbox is inverted: checked means a computer player, so a human player is
            // shown unchecked.
            playerCorner[i].SetCheckBox( PlayerManager.GetPlayerByColor( (PlayerColor)i ).IsHumanPlayer );
        }
    }
}



public class ScrPlayerCircleItem : LorraTix {

    public GameObject podest;
    public AvatarType Type = AvatarType.None;
    public GameObject podestMat;
    
    private bool isAct = false;
	private PlayerColor color;
	
	public ScrPlayerCircleItem() {
		
	}
    /// <summary>
    /// While active, the podest texture is reassigned every frame from ScrPlayer.podestTex, using
    /// the owning color as the index.
    /// </summary>
    private void Update() {
        if( isAct ) {
            podestMat.renderer.material.mainTexture = LorraTix.scrPlayer.podestTex[(int)color];
        }
    }
    /// <summary>
    /// Remembers which color took this item so Update can tint its podest.
    /// </summary>
    public void OnPick( PlayerColor playerColor ) {

        isAct = true;
        
        color = playerColor;
        podest.SetActive( true );
    }
	
	public void Erase() {
        isAct = false;
		podest.SetActive( false );
	}
}



public class ScrPlayerCorner : MonoBehaviour {

    public PlayerColor color;
    public GameObject JoinBtn;
    public GameObject PickBtn;
    public TorrovanTrigger trigger;
    public GameObject PlayerTexture;
    public ULorraTixCheckBox checkBox;
    
    private ScrPlayerCircleItem activeItem;
    
    public bool isPick = false;
    public PlayersCircleItems items { get; set; }

    public UISprite Description;
    public GameObject Background;

    public ScrPlayerNameLabel NameLabel;

    public void Awake() {
        if( Description != null ) {
            Description.enabled = false;
            Description.alpha = 1;
        }
    }

    /// <summary>
    /// Called from ScrPlayerNameLabel whenever the name input changes.
    /// </summary>
    public void OnNameChange( string name ) {
        Player curPlayer = PlayerManager.GetPlayerByColor( color );
        curPlayer.SetName( name ); 
    }

	public void Refresh( bool state ) {

        isPick = state;

        PickBtn.SetActive( state );        
        JoinBtn.SetActive( !state );
        
        // The default text is replaced only while it is still the placeholder, so a color numbered
        // 0 shows "Player 1", or "CPU 1" when not picking. Later refreshes keep that first text.
        if ( NameLabel.MyInput.defaultText == "New Label" ) {
            if ( state ) {
                NameLabel.MyInput.defaultText = ( "Player " + ( (int)color + 1 ) );
            } else {
                NameLabel.MyInput.defaultText = ( "CPU " + ( (int)color + 1 ) );
            }
        }

        Player curPlayer = PlayerManager.GetPlayerByColor( color );
        
        if ( curPlayer.HasAvatar() ) {
            // The circle item is looked up only when none is held yet, so an item picked earlier
            // stays in place.
            if ( activeItem == null || activeItem == default( ScrPlayerCircleItem ) ) {
                activeItem = items.GetItemByType( curPlayer.GetAvatarType() );
            }
            SetupAvatar( AvatarManager.GetAvatarById( (int)curPlayer.GetAvatarType() ) );
        }
    }
    public void SetNameFromPlayer() {
        Player curPlayer = PlayerManager.GetPlayerByColor( color );
        string name = curPlayer.GetName();
        NameLabel.SetText( name );
    }
    public void OnCheckBox() {
        Player curPlayer = PlayerManager.GetPlayerByColor( color );
        curPlayer.IsHumanPlayer = !checkBox.isChecked;
        SetNameFromPlayer();
        // Human is the inverse of checked, so the checkbox also decides whether the corner shows
        // Pick or Join.
        Refresh( !checkBox.isChecked );
    }
    public void SetCheckBox( bool state ) {        
        checkBox.isChecked = !state;
    }
    public void OnPick() {

        // Releasing the trigger over no item clears the current avatar.
        if ( trigger.col == null ) {
            if ( activeItem ) {
                DeleteAvatar();
            }
            return;
        }

        Avatar curAvatar = AvatarManager.GetAvatarByType( trigger.col.GetComponent<ScrPlayerCircleItem>().Type );
        // An avatar already taken is refused, and the current choice is kept.
        if ( curAvatar.Taken ) {
            return;
        }

        // The old item is erased first, so its podest goes dark before the new one lights.
        if ( activeItem ) {
            DeleteAvatar();            
        }
        activeItem = trigger.col.GetComponent<ScrPlayerCircleItem>();
        Player curPlayer = PlayerManager.GetPlayerByColor( color );
        curPlayer.SetAvatar( curAvatar );
	    Refresh( true );
    }

    public void ChangeDescription( Avatar avatar ) {
        
        if ( Description == null ) {
            return; 
        }
        
        Description.enabled = true;
        Description.spriteName = "character_" + avatar.Type.ToString();
        Description.MakePixelPerfect();
    }

    /// <summary>
    /// Each call toggles the description fade. A hidden sprite fades in at once and alternates
    /// between the character picture and its superpower. A visible sprite fades out after ten
    /// seconds.
    /// </summary>
    public void SetNextDescription() {

        if ( Description == null ) {
            return;
        }

        Player curPlayer = PlayerManager.GetPlayerByColor( color );
        Avatar avatar = null;
        if ( curPlayer.HasAvatar() ) {
            avatar = AvatarManager.GetAvatarById( (int)curPlayer.GetAvatarType() );
        }
        if ( avatar == null ) {         
            Description.spriteName = "superpower-empty";
        } else {
            // A corner without an avatar keeps "superpower-empty", so the alternating below never
            // reads avatar while it is null.
            if ( Description.spriteName == "superpower-empty" ) {
                Description.spriteName = "character_" + avatar.Type.ToString();
            }            
        }
                
        TweenAlpha tween = Description.GetComponent<TweenAlpha>();
        tween.enabled = true;

        if (tween.alpha == 0) {
            
                tween.from = 0;
                tween.to = 1;

                tween.delay = 0f;

                if ( Description.spriteName != "superpower-empty" ) {
                    if ( Description.spriteName == "character_" + avatar.Type.ToString() ) {
                        Description.spriteName = GetSuperPowerNameFramAvatar( avatar.Type );
                    } else {
                        Description.spriteName = "character_" + avatar.Type.ToString();
                    }
                }
        } else {
            tween.from = 1;
            tween.to = 0;
            tween.delay = 10f;
        }
        
        // Reset restarts the tween using the from, to and delay values set just above.
        tween.Reset();
        Description.MakePixelPerfect();
    }

    /// <summary>
    /// Types not listed get string.Empty instead of a sprite name.
    /// </summary>
    private string GetSuperPowerNameFramAvatar(AvatarType type)
    {
        switch(type)
        {
            case AvatarType.Lara:
                return "superpower-extra-level";
            case AvatarType.Alien:
                return "superpower-mirror";
            case AvatarType.Elephant:
                return "superpower-power-shot";
            case AvatarType.Pirate:
                return "superpower-thief-bomber";
            case AvatarType.Rabbit:
                return "superpower-half-loses";
            case AvatarType.Astronaut:
                return "superpower-confusion";
            case AvatarType.Turtle:
                return "superpower-bereserk";
            case AvatarType.Nurse:
                return "superpower-critical-bomber";
            default:
                return string.Empty;
        }
    }

    public void SetupAvatar( Avatar avatar ) {
		// Refresh, the caller, has already looked the item up; with none found there is nothing
		// to pick.
		if( activeItem ) {
			activeItem.OnPick( color );
		}
        // The big avatar texture comes from PlayerManager, so it matches the avatar already set on
        // the Player.
        PlayerTexture.renderer.material.mainTexture = PlayerManager.GetAvatarTextureForPlayer( color, TextureType.Big );
        PlayerTexture.SetActive( true );
        ChangeDescription( avatar );
    }

    public void OnJoin() {
        isPick = !isPick;
        Refresh(isPick);
        // Unchecked means human under OnCheckBox's rule, but this line sets only the box and does
        // not touch IsHumanPlayer.
        checkBox.isChecked = false;        
    }

    /// <summary>
    /// Needs an active item. Besides the avatar, it also wipes the player's stored info through
    /// DeletePlayerInfo.
    /// </summary>
    public void DeletePlayerData() {
        Player curPlayer = PlayerManager.GetPlayerByColor( color );
        activeItem.Erase();
        activeItem = null;
        curPlayer.DeletePlayerInfo();
        PlayerTexture.renderer.material.mainTexture = null;
        PlayerTexture.SetActive( false );
    }

    /// <summary>
    /// Needs an active item. It keeps the player's other data and also hides the description
    /// sprite.
    /// </summary>
    public void DeleteAvatar() {
        Player curPlayer = PlayerManager.GetPlayerByColor( color );
        activeItem.Erase();
        activeItem = null;
        curPlayer.DeleteAvatar();
        PlayerTexture.renderer.material.mainTexture = null;
        PlayerTexture.SetActive( false );
        if ( Description != null ) {
            Description.enabled = false;
        }
    }
}

/*
 * Builds one player's on-screen pad from a prefab chosen by PadType and places it under the pivot,
 * turned to that player's corner. It then routes the pad buttons' messages back to this item,
 * which forwards each press to the map config object under a name carrying the player's color
 * number. It also shows points, item count, avatar and a score-place texture. SetPad must run
 * before SetColliders or SetButtons, since they walk the pads array it fills. Its buttons start
 * disabled until ScrPads.EnablePlayerPads turns them on.
 */
using UnityEngine;

public class ScrPadsItem : LorraTix {

    public PlayerColor color;
    public UILabel pointsLabel;
    public UILabel itemsLabel;
    public GameObject itemTex;
    public GameObject scoreTex;
    public GameObject avTex;
    public Vector3 playerPosition;
    public Vector3 playerRotation;
    public Transform pivot;

    private GameObject padParent;
    private GameObject[] pads;

    public ScrPadsItem() {

    }
   
	public override void Awake() {
		
		base.Awake();
		
	}

    public void SetPad( PadType type ) {
        // Drops any previous pad so calling SetPad again swaps the layout instead of stacking a
        // second one.
        Destroy( padParent );
        switch( type ) {
            case PadType.One:
                padParent = Instantiate( Resources.Load( "pads/PadOne" ) ) as GameObject;
                break;
            case PadType.Two:
                padParent = Instantiate( Resources.Load( "pads/PadTwo" ) ) as GameObject;
                break;
            case PadType.Four:
                padParent = Instantiate( Resources.Load( "pads/PadFour" ) ) as GameObject;
                break;
        }
        // The prefab's Pads component lists the button objects that SetButtons and SetColliders
        // loop over.
        pads = padParent.GetComponent<Pads>().pads;
        padParent.transform.parent = pivot;
        padParent.transform.localPosition = playerPosition;
        padParent.transform.localRotation = Quaternion.Euler( playerRotation );

        switch( color ) {
            case PlayerColor.Red:
                // The corner angle is applied about the world Z axis after the local rotation, so
                // each color's pad ends up turned toward its own corner.
                padParent.transform.Rotate( 0, 0, LorraTix.gameManager.mapConfig.setRedCorner, Space.World );
                break;
            case PlayerColor.Blue:
                padParent.transform.Rotate( 0, 0, LorraTix.gameManager.mapConfig.setBlueCorner, Space.World );
                break;
            case PlayerColor.Green:
                padParent.transform.Rotate( 0, 0, LorraTix.gameManager.mapConfig.setGreenCorner, Space.World );
                break;
            case PlayerColor.Yellow:
                padParent.transform.Rotate( 0, 0, LorraTix.gameManager.mapConfig.setYellowCorner, Space.World );
                break;
        }
        
        // Assigning transform.parent keeps the world scale, which leaves an adjusted localScale,
        // so it is set back to one to match the pivot.
        padParent.transform.localScale = Vector3.one;
        SetButtons();
        // Pads start disabled so no input arrives until the screen enables them.
        SetColliders( false );
        if( GameManager.IsTowerDefenceOn() ) {            
            // Red and Green use the left-hand score textures, and Blue and Yellow the right.
            // GetPlaceForPlayer is one-based, so place 1 becomes index 0 of the four-entry array.
            if( color == PlayerColor.Red || color == PlayerColor.Green )
                ApplyScoreTextureL( PlayerManager.GetPlaceForPlayer( color, PlayerManager.ScoreType.Power ) - 1 );
            else
                ApplyScoreTextureR( PlayerManager.GetPlaceForPlayer( color, PlayerManager.ScoreType.Power ) - 1 );
        } else {
            if( color == PlayerColor.Red || color == PlayerColor.Green )
                ApplyScoreTextureL( PlayerManager.GetPlaceForPlayer( color, PlayerManager.ScoreType.GlobalCoins ) - 1 );
            else
                ApplyScoreTextureR( PlayerManager.GetPlaceForPlayer( color, PlayerManager.ScoreType.GlobalCoins ) - 1 );            
        }
    }

    private void SetButtons() {
        for( int i = 0; i < pads.Length; i++ ) {
            // The message the button sends goes to this object, where the OnPad handlers live.
            pads[i].GetComponent<UIButtonMessage>().target = base.gameObject;
            if ( LorraTix.gameManager.mapConfig.ButtonSound ) {
                pads[i].AddComponent<UIButtonSound>().clip = LorraTix.gameManager.mapConfig.ButtonSound;
            }
            DetermineButtonsType( i );
        }
        // The config's padImages is indexed by each texture's index, so it must have at least as
        // many entries as the prefab has textures.
        if( LorraTix.gameManager.mapConfig.padImages.Length > 0 && padParent.GetComponent<Pads>().textures.Length > 0 ) {
            for( int i = 0; i < padParent.GetComponent<Pads>().textures.Length; i++ ) {
                padParent.GetComponent<Pads>().textures[i].Update();
                padParent.GetComponent<Pads>().textures[i].enabled = true;
                padParent.GetComponent<Pads>().textures[i].mainTexture = LorraTix.gameManager.mapConfig.padImages[i];
            }
        }
    }
    private void DetermineButtonsType( int cnt ) {
        MapConfig.ButtonType buttons = LorraTix.gameManager.mapConfig.buttonType;
        if ( buttons == MapConfig.ButtonType.OnClick ) {
            pads[cnt].GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnClick;
        } else if ( buttons == MapConfig.ButtonType.OnPress ) {
            pads[cnt].GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
        } else if ( buttons == MapConfig.ButtonType.Repeat ) {
            // Auto-repeat is only added for human players, and its ID is the color's number. For
            // OnClick and OnPress, the trigger on the existing UIButtonMessage is overwritten
            // instead.
            if( PlayerManager.GetPlayerByColor( color ).IsHumanPlayer ) {
                pads[cnt].gameObject.AddComponent<RepeatButton>().ID = (int)color;
                DebugLayer.SendLog( "Adding RepeatButton" );
            }
        }
    }

    public void SetPoint( int points ) {
        pointsLabel.text = points.ToString();
    }

    public void ApplyItemTexture( Texture2D tex ) {
        itemTex.GetComponent<UITexture>().material.mainTexture = tex;
    }

    public void ApplyAvatarTexture( Texture2D tex ) {
        avTex.GetComponent<UITexture>().material.mainTexture = tex;
    }

    public void SetItem( bool val ) {
        itemsLabel.gameObject.SetActive( val );
        itemTex.gameObject.SetActive( val );
    }
    public void SetItemLabel( bool val ) {
        itemsLabel.gameObject.SetActive( val );
    }
    public void SetItemTex( bool val ) {
        itemTex.gameObject.SetActive( val );
    }
    public void ApplyItem( int val ) {
        itemsLabel.text = val.ToString();
    }

    public void OnPadOne() {
        // The color number is appended to the message name, so a color whose value is 2 sends
        // "OnTouchOne2". DontRequireReceiver means a map with no such handler ignores the press
        // silently. The two- and four-button handlers below keep the "OnTouchOne" prefix and add a
        // side letter.
        LorraTix.gameManager.mapConfig.gameObject.SendMessage( "OnTouchOne" + (int)color, SendMessageOptions.DontRequireReceiver );
    }
    public void OnPadTwoL() {
        LorraTix.gameManager.mapConfig.gameObject.SendMessage( "OnTouchOneL" + (int)color, SendMessageOptions.DontRequireReceiver );
    }
    public void OnPadTwoR() {
        LorraTix.gameManager.mapConfig.gameObject.SendMessage( "OnTouchOneR" + (int)color, SendMessageOptions.DontRequireReceiver );
    }
    public void OnPadFourW() {
        LorraTix.gameManager.mapConfig.gameObject.SendMessage( "OnTouchOneW" + (int)color, SendMessageOptions.DontRequireReceiver );
    }
    public void OnPadFourS() {
        LorraTix.gameManager.mapConfig.gameObject.SendMessage( "OnTouchOneS" + (int)color, SendMessageOptions.DontRequireReceiver );
    }
    public void OnPadFourA() {
        LorraTix.gameManager.mapConfig.gameObject.SendMessage( "OnTouchOneA" + (int)color, SendMessageOptions.DontRequireReceiver );
    }
    public void OnPadFourD() {
        LorraTix.gameManager.mapConfig.gameObject.SendMessage( "OnTouchOneD" + (int)color, SendMessageOptions.DontRequireReceiver );
    }

    public void ApplyScoreTextureL( int x ) {
        if( LorraTix.scrPads ) {
            // Does nothing until ScrPads has registered itself. x is a zero-based place, from 0 to
            // 3.
            scoreTex.GetComponent<UITexture>().material.mainTexture = LorraTix.scrPads.padsScoreL[x];
        }
    }
    public void ApplyScoreTextureR( int x ) {
        if( LorraTix.scrPads ) {
            scoreTex.GetComponent<UITexture>().material.mainTexture = LorraTix.scrPads.padsScoreR[x];
        }
    }

    public void SetColliders( bool state ) {
        for( int i = 0; i < pads.Length; i++ ) {
            // A computer-controlled color always gets its buttons disabled, whatever state is
            // passed.
            if ( PlayerManager.GetPlayerByColor( color ).IsHumanPlayer ) {
                pads[i].GetComponent<UIButton>().isEnabled = state;
            } else {
                pads[i].GetComponent<UIButton>().isEnabled = false;
            }
        }
    }
}

/*
 * Registers the shared panel behind the menus and swaps its rotating circle and home background
 * textures between the tower defence set and the FPG set, loaded from Resources. DestroyBackground
 * frees the background once it is no longer needed.
 */
using UnityEngine;

public class ScrPanel : LorraTix {

    public GameObject background;
    public GameObject circle;
    public GameObject blackBG;
    public int TDcircleSpeed;

    public ScrPanel() {

    }
    public override void Awake() {
        LorraTix.scrPanel = this;
		base.Awake();
	}

    public void LoadCircle() {
        if( GameManager.IsTowerDefenceOn() ) {            
            circle.GetComponent<UITexture>().mainTexture = Resources.Load( "TD_gui/TD_gui_Circle" ) as Texture2D;
            // The tower defence circle also takes its spin speed from TDcircleSpeed, while the FPG
            // branch leaves the speed as it is.
            circle.GetComponent<TorrovanRotation>().circleSpeed = TDcircleSpeed;
        } else {
            circle.GetComponent<UITexture>().mainTexture = Resources.Load( "FPG_gui/gui_Circle" ) as Texture2D;
        }
    }

    public void LoadBackground() {
        if( GameManager.IsTowerDefenceOn() ) {
            background.GetComponent<UITexture>().mainTexture = Resources.Load( "TD_gui/TD_gui_HomeScr" ) as Texture2D;
        } else {
            background.GetComponent<UITexture>().mainTexture = Resources.Load( "FPG_gui/gui_HomeScr" ) as Texture2D;
        }
        background.SetActive( true );
    }

    public void DestroyBackground() {
        // The field is nulled afterwards, so a second call does nothing.
        if( background != null ) {
            // The texture is unloaded before the object is destroyed, while the UITexture can
            // still be reached.
            Resources.UnloadAsset( background.GetComponent<UITexture>().mainTexture );
            Destroy( background );
            background = null;
        }
    }

}

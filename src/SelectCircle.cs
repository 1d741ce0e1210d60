/*
 * Marks a selection with a coloured circle and a spinning glow. Awake picks the circle texture
 * that matches MyColor, Update turns the glow about Y every frame, and Show and Hide switch both
 * objects together.
 */
using UnityEngine;

public class SelectCircle : MonoBehaviour {

    public PlayerColor MyColor;
    public GameObject Circle;
    public GameObject Glow;

    // texutures
    public Texture RedCircle;
    public Texture GreenCircle;
    public Texture BlueCircle;
    public Texture YellowCircle;

    private void Awake() {
        SetCircleColor();
    }

    private void SetCircleColor() {
        // Only the four player colours set a texture; any other value leaves the material's
        // texture as it is.
        switch ( MyColor ) {
            case PlayerColor.Red:
                Circle.renderer.material.SetTexture( "_MainTex", RedCircle );
                break;
            case PlayerColor.Green:
                Circle.renderer.material.SetTexture( "_MainTex", GreenCircle );
                break;
            case PlayerColor.Blue:
                Circle.renderer.material.SetTexture( "_MainTex", BlueCircle );
                break;
            case PlayerColor.Yellow:
                Circle.renderer.material.SetTexture( "_MainTex", YellowCircle );
                break;
        }
    }

    private void Update() {
        float angle;
        // this is for glowing effect to trace player
        angle = Glow.transform.rotation.eulerAngles.y;
        // Turns at 100 degrees per second. X and Z are rewritten as zero every frame, so only the
        // turn about Y remains.
        angle += 100 * Time.deltaTime;
        Glow.transform.rotation = Quaternion.Euler( new Vector3( 0.0f, angle, 0.0f ) );
    }

    public void Show() {
        Circle.SetActive( true );
        Glow.SetActive( true );
    }

    public void Hide() {
        Circle.SetActive( false );
        Glow.SetActive( false );
    }
}

/*
 * Keeps a corner's name input and label in step and passes each edit to the corner's Player.
 */
using UnityEngine;

public class ScrPlayerNameLabel : MonoBehaviour {

    public ScrPlayerCorner Corner;
    public UIInput MyInput;
    public UILabel MyLabel;

    public void SetText( string text ) {
        MyInput.defaultText = text;
        MyInput.text = text;
        MyLabel.text = text;
    }

    public void OnInputChanged() {
        Corner.OnNameChange( MyInput.text );
    }

}

/*
 * A corner button that switches the pause timer on or off on each touch, showing the pressed green
 * sprite while it is held and hiding it on either kind of release.
 */
using UnityEngine;

// Button Pause/Play on the Planet, stop or hide the game

public class PauseButton : CornerButton
{
    public PauseTimer Timer;
    public UISprite GreenButtonnPressed;
    
    public override void OnTouch()
    {
        // Each touch flips the timer's enabled state, so it pauses and resumes in turn.
        Timer.enabled = !Timer.enabled;
        GreenButtonnPressed.gameObject.SetActive(true);
    }

    protected override void OnReleaseAsButton()
    {
        GreenButtonnPressed.gameObject.SetActive(false);
    }

    protected override void OnRelease()
    {
        GreenButtonnPressed.gameObject.SetActive(false);
    }
};

using UnityEngine;
using System.Collections;

// class for playing animations
// used to play on hold animation

public class AnimationExtras : MonoBehaviour
{

// variables giving information about time
    private float lastRealTime;

// array of animations
    System.Collections.ArrayList states = new System.Collections.ArrayList();


// function called outside to play animation once
    public void PlayOnce(AnimationState state)
    {
        // Stops normal playback so that only the manual time stepping in Update drives the state.
        animation.Stop();

// empty the array
        ClearStates();

// add animation to the array
        lastRealTime = Time.realtimeSinceStartup;
        states.Add(state);

// play
        state.time = 0;
    }

// empty array
    public void ClearStates()
    {
        states.Clear();
    }


// main function - continue animation
    void Update()
    {
        // Time is advanced by real time, so the animation keeps moving while Time.timeScale is
        // zero, which is the hold case.
        for (int i = 0; i < states.Count; i++)
        {

            AnimationState state = (AnimationState)states[i];
            state.weight = 1;
            state.enabled = true;
            state.time += Time.realtimeSinceStartup - lastRealTime;

            if (state.time >= state.length)          // animation played, remove from array
            {
                // Removing inside the loop shifts later items down, so the next state is skipped
                // on this frame and advanced on the next one.
                states.Remove(state);
            }
            if (i == states.Count)                 // empty array
                ClearStates();
        }

// next update
        lastRealTime = Time.realtimeSinceStartup;
    }
}

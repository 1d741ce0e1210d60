using UnityEngine;

/// <summary>
/// The sun at the top of the well. The game sets startAnim when the camera arrives at the top;
/// the sun then plays its animation once, and end turns true when it has finished.
/// </summary>
public class SlonceController : MonoBehaviour
{
    public bool startAnim;
    public bool end;
    bool started;

    void Update()
    {
        if (!startAnim || end)
            return;

        if (!started)
        {
            started = true;
            // Without an animation there is nothing to wait for.
            if (animation == null || !animation.Play())
                end = true;
            return;
        }

        if (!animation.isPlaying)
            end = true;
    }
}

/*
 * Moves the object up in world space, starting at speed 3 and dropping 0.015 each frame, and draws
 * a full-screen background box.
 */
using UnityEngine;

public class camera_up : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        if (this.movespeed > 0f)
        {
            base.transform.Translate(0f, Time.deltaTime * this.movespeed, 0f, Space.World);
            // Decay is per frame, so movement stops after about 200 frames at any frame rate.
            this.movespeed -= this.movespeedSkok;
        }
    }

    private void OnGUI()
    {
        GUI.Box(new Rect(0f, 0f, Screen.width, Screen.height), this.topGuiTopBG, this.GuiBGStyle);
    }

    public Texture2D topGuiTopBG;

    public GUIStyle GuiBGStyle;

    private float movespeed = 3f;

    private float movespeedSkok = 0.015f;
}

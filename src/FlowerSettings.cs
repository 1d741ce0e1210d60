/*
 * Holds scene options for the flower race. In short-mini-game builds, Awake multiplies the speed
 * ratio by 2.1 and sets the game time to 35 seconds.
 */
using UnityEngine;

public class FlowerSettings : MonoBehaviour {

    public bool desynchronization;
    public bool textOverLights;
    public bool backward;
    public int gameTime = 70;
    float forceRatio = 1;

    void Awake()
    {
        if(BuildSettings.Instance.ShortMiniGames) {
          forceRatio *= 2.1f;
          gameTime = 35;
        }
    }

    public float GetRatio()
    {
        return forceRatio;
    }
}

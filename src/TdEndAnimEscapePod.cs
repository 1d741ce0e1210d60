/*
 * Keyboard-triggered test of the end-game escape sequence: A zooms the background, and S zooms
 * harder, centres the base at index 1 and plays Red's BuildRocket ending.
 */
using UnityEngine;

public class TdEndAnimEscapePod : MonoBehaviour
{
    public BackgroundManager Background;
    public BaseContainer BaseController;

    private void Start()
    {
            
    }

    public void StartSpeedUp(float ratio)
    {
        // All three zoom values scale linearly with ratio; for example, ratio 3 gives 0.3, 0.45
        // and 4.5.
        Background.Zoom(ratio * 0.1f, ratio * 0.15f, ratio * 1.5f, false);
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.A))
        {
            StartSpeedUp(1.0f);
        }
        if (Input.GetKeyUp(KeyCode.S))
        {
            StartSpeedUp(3.0f);
            BaseController.GetBaseByIndex(1).Centre();
            GuiCorners.PlayEndAnimation(PlayerColor.Red, TdFinishCondition.BuildRocket);
        }
    }
}

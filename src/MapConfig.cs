/*
 * Per-minigame scene settings that GameManager.LoadMapConfig finds and applies: round times, round
 * count, pad type, item textures and starting items.
 */
using UnityEngine;

public class MapConfig : MonoBehaviour
{
    public bool useIntro = false;
    public bool DontUseDefaultCamera = false;
    public int RoundTime;
    public int ShortVersionRoundTime;
    public AudioClip ButtonSound;
    public RoundCount roundsCount;
    public Texture2D[] padImages = new Texture2D[4];
    public PadType padType;
    public int setRedCorner;
    public int setBlueCorner;
    public int setGreenCorner;
    public int setYellowCorner;
    public ButtonType buttonType;
    public bool useItemsTex;
    public Texture2D[] itemsPlayer = new Texture2D[4];
    public int startItems;
    public int debugVersionStartItems = 1;
    public int shortVersionStartItems;

    /// <summary>
    /// Only Null is tested, by StartOrResumeGame; LoadMapConfig also hands the value to the timer.
    /// </summary>
    public enum RoundCount
    {
        Null = 0,
        Five = 1,
        Ten = 2
    };
    public enum ButtonType
    {
        OnPress = 0,
        OnClick = 1,
        Repeat = 2
    }
}

/*
 * Plays an out or an in animation clip on this object and loads colour-specific unit models under
 * each parent. Update detects the end of playback by comparing this frame's playing state with the
 * last frame's. When playback ends after the in clip, the object deactivates itself; after the out
 * clip it stays active.
 */
using UnityEngine;

public class TakeOffAnimation : MonoBehaviour {

    public TdObject UnitType;
    public GameObject[] Parents;


    private bool wasPlaying;
    private bool animationOut;
    

    public void Update()
    {
        bool isPlaying=false;
        // Without an Animation component isPlaying stays false, so no finish event ever fires.
        if(animation!=null)isPlaying=(animation.isPlaying);

        // Raise state change events if playback state changes
        if(isPlaying && !wasPlaying) {
        } else if(!isPlaying && wasPlaying) {
            OnAnimationFinished();
        }

        // Update state variable
        wasPlaying = isPlaying;

    }

    private void OnAnimationFinished()
    {
        // animationOut is set true by ShowAnimationOut and false by ShowAnimationIn.
        if (!animationOut) gameObject.SetActive(false);
    }

    public void ShowAnimationOut()
    {
        animationOut = true;
        // Activated before Play because OnAnimationFinished may have deactivated the object after
        // an earlier in clip.
        gameObject.SetActive(true);
        animation.Play("anim_wylot");
    }

    public void ShowAnimationIn()
    {
        animationOut = false;
        animation.Play("anim_powrot");
    }

    /// <summary>
    /// Puts one model instance under each parent, at the parent's origin with unit scale and no
    /// rotation.
    /// </summary>
    public void LoadModelForColor(PlayerColor color)
    {
        foreach (GameObject parent in Parents)
        {
            GameObject child = null;
            if (UnitType == TdObject.tdoFighter)
                child = TDPrefabManager.GetInstanceOfFighterModel(color);
            else if (UnitType == TdObject.tdoBomber)
                child = TDPrefabManager.GetInstanceOfBomberModel(color);
            child.transform.parent = parent.transform;
            child.transform.localScale = Vector3.one;
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
        }
    }

}

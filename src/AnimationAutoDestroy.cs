using UnityEngine;

[AddComponentMenu("Belrodor/General/Animation Autodestruction")]
public class AnimationAutoDestroy : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Destroys the object once its animation stops, so a clip that never plays removes it on
        // the first frame.
        if (!transform.animation.isPlaying)
        {
            Destroy(transform.gameObject);
        }
	}
}

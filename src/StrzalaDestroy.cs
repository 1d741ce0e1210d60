/*
 * Three seconds after the first Update, swaps the material to arrowTexture. It then fades _Color
 * from white to black and destroys the object when the fade completes.
 */
using UnityEngine;
using System.Collections;

public class StrzalaDestroy : MonoBehaviour {
	private bool isDestroy = false;
	private bool meDie = true;
	private float duration = 0.0f;
    public Material arrowTexture;
	
	private Color colorStart = Color.white;
	private Color colorEnd = Color.black;
	
	private Color lerpedColor = Color.white;
	
	MeshRenderer mr;
	
	// Use this for initialization
	void Awake () {
		mr = transform.GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if(meDie){
			meDie = false;
			StartCoroutine("SlowDownDie");
		}
		if(isDestroy){
			// The step is per frame, not per second, so the fade takes 50 frames; at 60 fps that
			// is about 0.83 seconds.
			duration += 0.02f;
		    lerpedColor = Color.Lerp(colorStart, colorEnd, duration);
		    mr.material.SetColor ("_Color", lerpedColor);
			if(duration >= 1.0f){
				destroyMe();
			}
		}
	}
	
	IEnumerator SlowDownDie(){
		yield return new WaitForSeconds(3.0f);
		delayMe();
	}
	
	void delayMe(){
        // The swap happens before isDestroy is set, so the fade applies to arrowTexture's
        // instance.
        mr.material = arrowTexture;
		isDestroy = true;	
	}
	
	void destroyMe(){
		Destroy(this.gameObject);
	}
	
}

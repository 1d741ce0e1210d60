using UnityEngine;
[AddComponentMenu("Belrodor/General/After Time destruction") ]
public class TimeDestroy : MonoBehaviour {

	public float timeToDestroy = 3;
	float destructionTime = 99999;
	// Use this for initialization
	void Start () {
		// The deadline is fixed here, so changing timeToDestroy after Start has no effect.
		destructionTime =Time.time +timeToDestroy;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time >= destructionTime){
			Destroy(transform.gameObject);
		}
	}
}

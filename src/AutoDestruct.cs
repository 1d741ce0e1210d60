using UnityEngine;

[AddComponentMenu("Belrodor/Shuriken Particles System/Autodestruction Script")]
public class AutoDestruct : MonoBehaviour {
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{	
		// Removes the effect once every particle has died, so looping systems are never removed
		// here.
		if (particleSystem.IsAlive() == false) 
		{
			Destroy(gameObject);
		}
	}
}

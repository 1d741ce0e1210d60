using UnityEngine;
public class rotacja : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Speeds are re-rolled every frame, giving an irregular tumble instead of a steady spin.
		int rx = Random.Range(300,650);
		int ry = Random.Range(250,450);
		int rz = Random.Range(400,700);
		transform.Rotate(rx*Time.deltaTime, ry*Time.deltaTime, rz*Time.deltaTime);
	}
}

using UnityEngine;

/// <summary>
/// Has no behaviour; both the Start and Update methods are empty.
/// </summary>
public class Ricochet : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}

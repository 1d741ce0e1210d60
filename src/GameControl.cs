/*
 * On start, clones wylot twice, the second copy 5 units further along x. The clones are tagged Red
 * and Yellow through RedFightersF3.color, so each one builds its own fighter set. OnCounterStop
 * only writes a line to NGUIDebug.
 */
using UnityEngine;




public class GameControl : MonoBehaviour {

    public GameObject wylot;

    public GameObject redFighterPrefab;
    public GameObject redDestructiveObject;

    public GameObject yellowFighterPrefab;
    public GameObject yellowDestructiveObject;
    

    public GameObject instancjaR;
    public GameObject instancjaY;
    public GameObject instancjaG;
    public GameObject instancjaB;
	// Use this for initialization
	void Start () {

        instancjaR = Instantiate(wylot, new Vector3(wylot.transform.position.x, wylot.transform.position.y, wylot.transform.position.z), wylot.transform.rotation) as GameObject;
        // Instantiate runs Awake at once but Start later, so the colour set here is already in
        // place when RedFightersF3.Start chooses its prefabs.
        instancjaR.GetComponent<RedFightersF3>().color = objectColor.Red;

        instancjaY = Instantiate(wylot, new Vector3(wylot.transform.position.x + 5, wylot.transform.position.y, wylot.transform.position.z), wylot.transform.rotation) as GameObject;
        instancjaY.GetComponent<RedFightersF3>().color = objectColor.Yellow;

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnCounterStop()
    {
        NGUIDebug.Log("COUNTER STOP");
    }
}

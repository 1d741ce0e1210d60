/*
 * Builds, for each spawn point, a fighter and a hidden destructive counterpart from GameControl's
 * red or yellow prefabs, chosen by color. The results are kept in four parallel lists that share
 * the spawn-point index. GameControl is looked up in Awake so its prefabs are available by Start.
 * On the first Update, StartFight runs once as a timed sequence on index 0: the fighter fires, is
 * hidden, and its destructive copy appears and animates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RedFightersF3 : MonoBehaviour {

    public Transform[] spawnPoints;

    public int activeCount = 3;

    public List<Animation> destructionAnims = new List<Animation>();
    public List<GameObject> fighters = new List<GameObject>();
    public List<GameObject> destructiveObj = new List<GameObject>();

    public List<FighterShotFX> fightershot = new List<FighterShotFX>();

    private float timer;
    private float timer2;

    private bool stopCount;
    private bool stopAnim;

    public objectColor color = objectColor.Red;
    public GameControl gameControl;
	// Use this for initialization
    void Awake()
    {
        gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
    }

	void Start () {
       
        // The lists are public and serialized, so they are emptied to keep their indices aligned
        // with spawnPoints.
        fighters.Clear();
        fightershot.Clear();
        destructiveObj.Clear();
        destructionAnims.Clear();

        

        if (color == objectColor.Red)
        {
            for (int i = 0; i < spawnPoints.Length; i++)
            {
               

                GameObject go = Instantiate(gameControl.redFighterPrefab, spawnPoints[i].position, spawnPoints[i].rotation) as GameObject;
                // After parenting, localScale is reset to 1 so the clone takes on the spawn
                // point's scale.
                go.transform.parent = spawnPoints[i];
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                fighters.Add(go);

                // GetComponentInChildren returns null if the fighter has no FighterShotFX, and
                // that null is stored.
                fightershot.Add(go.GetComponentInChildren<FighterShotFX>());

                GameObject go2 = Instantiate(gameControl.redDestructiveObject, spawnPoints[i].position, spawnPoints[i].rotation) as GameObject;
                // The destructive copy stays inactive until StartFight activates it.
                go2.SetActive(false);
                destructiveObj.Add(go2);

                destructionAnims.Add(go2.GetComponent<Animation>());

                go2.transform.parent = spawnPoints[i];
                go2.transform.localScale = new Vector3(1f, 1f, 1f);

            }
        }

        // Yellow mirrors the red branch; any colour other than Red or Yellow leaves all four lists
        // empty.
        if (color == objectColor.Yellow)
        {
            for (int i = 0; i < spawnPoints.Length; i++)
            {


                GameObject go = Instantiate(gameControl.yellowFighterPrefab, spawnPoints[i].position, spawnPoints[i].rotation) as GameObject;
                go.transform.parent = spawnPoints[i];
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                fighters.Add(go);

                fightershot.Add(go.GetComponentInChildren<FighterShotFX>());

                GameObject go2 = Instantiate(gameControl.yellowDestructiveObject, spawnPoints[i].position, spawnPoints[i].rotation) as GameObject;
                go2.SetActive(false);
                go.transform.parent = spawnPoints[i];
                go2.transform.parent = spawnPoints[i];
                go2.transform.localScale = new Vector3(1f, 1f, 1f);
                destructiveObj.Add(go2);

                destructionAnims.Add(go2.GetComponent<Animation>());

            }
        }
	}
	
	// Update is called once per frame
	void Update () {

        

        // The flag makes StartFight start only once, on the first frame.
        if (!stopAnim)
        {
            StartCoroutine(StartFight());
            stopAnim = true;
        }

	}


    /// <summary>
    /// Timeline: the shot fires at 0.6 s, the fighter is hidden at 1.6 s, the destructive copy
    /// appears at the same moment, and its animation plays at 2.8 s.
    /// </summary>
    IEnumerator StartFight()
    {
        yield return new WaitForSeconds(.6f);
        if (fighters[0].activeSelf)
        {
            fighters[0].transform.GetComponentInChildren<FighterShotFX>().fireShot(false);
        }
        yield return new WaitForSeconds(1f);
        if (fighters[0].activeSelf)
        {
            fighters[0].SetActive(false);
        }
        destructiveObj[0].SetActive(true);
        yield return new WaitForSeconds(1.2f);
        destructionAnims[0].Play();
    }
}

/*
 * Tracks arrows that hit a figure and hands them back to the crossbows. OnCollisionEnter plays a
 * random sound, speeds up the target, sets isHit for CrossbowGameControl and records the hit time.
 * During play, Update waits for the first arrow's time and then raycasts forward. When the arrow's
 * name matches the pad collider it sees, Update unparents the arrow and gives it to DummyArrow.
 * After timeEnd, all arrows spin and are destroyed 3 s later.
 */
using UnityEngine;
using System.Collections.Generic;

public class LudekHit : MonoBehaviour
{
    public float animTime = 99999f;
    public float arrowTime = 99999f;
    private float timeSinceLastShot;
    public AudioSource ouch;
    public bool isHit = false;
    public bool animSeq = false;
    public List<Transform> arrows = new List<Transform>();
    public List<float> arrowsTimes = new List<float>();
    public AudioClip[] ouches;
    public bool once = true;
    public bool timeEnd;

    float timeBetweenShots = 0.5f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only the first arrow is ever handled. It pairs with arrowsTimes[0], so the two lists are
        // expected to fill in the same order.
        if (arrows.Count > 0 && !timeEnd)
        {
            if (Time.time >= arrowsTimes[0])
            {
                animation.CrossFade("ludek_strzala", 0.5f);
                // This class never resets the accumulated time, so after the first 0.5 s the
                // raycast runs on every frame that gets here.
                timeSinceLastShot += Time.deltaTime;
                RaycastHit hit;
                if (timeSinceLastShot >= timeBetweenShots && Physics.Raycast(transform.position, transform.forward, out hit))
                {
                    Debug.DrawRay(transform.position, hit.point, Color.red);

                    // Each arrow prefab pairs with one pad: 5 with p1, 7 with p2, 8 with p3 and 6
                    // with p4. The arrow stays in the list until DummyArrow removes it on arrival.
                    if (arrows[0].name.Contains("pr_STRZALA_5") && hit.collider.name == "p1ItemCollider")
                    {
                        animation.CrossFade("ludek_rzuca", 0.5f);
                        arrows[0].parent = null;
                        arrows[0].GetComponent<DummyArrow>().target = hit.collider.transform;
                        arrows[0].GetComponent<DummyArrow>().source = transform;
                    }
                    if (arrows[0].name.Contains("pr_STRZALA_7") && hit.collider.name == "p2ItemCollider")
                    {
                        animation.CrossFade("ludek_rzuca", 0.5f);
                        arrows[0].parent = null;
                        arrows[0].GetComponent<DummyArrow>().target = hit.collider.transform;
                        arrows[0].GetComponent<DummyArrow>().source = transform;
                    }
                    if (arrows[0].name.Contains("pr_STRZALA_8") && hit.collider.name == "p3ItemCollider")
                    {
                        animation.CrossFade("ludek_rzuca", 0.5f);
                        arrows[0].parent = null;
                        arrows[0].GetComponent<DummyArrow>().target = hit.collider.transform;
                        arrows[0].GetComponent<DummyArrow>().source = transform;
                    }
                    if (arrows[0].name.Contains("pr_STRZALA_6") && hit.collider.name == "p4ItemCollider")
                    {
                        animation.CrossFade("ludek_rzuca", 0.5f);
                        arrows[0].parent = null;
                        arrows[0].GetComponent<DummyArrow>().target = hit.collider.transform;
                        arrows[0].GetComponent<DummyArrow>().source = transform;
                    }
                }
            }
        }
        if (arrows.Count > 0 && timeEnd)
        {
            if (once)
            {
                // Set once per figure, this gives the spinning arrows 3 s before they are
                // destroyed.
                arrowTime = Time.time + 3;
                once = false;
            }
            for(int i = 0; i < arrows.Count; i++)
            {
                // Destroyed arrows remain in the list as Unity-null entries, hence the checks.
                if(arrows[i] != null)
                {
                    arrows[i].transform.parent = null;
                    arrows[i].transform.Rotate(Vector3.up * 200 * Time.deltaTime, Space.Self);
                }
            }

            if(Time.time >= arrowTime)
            {
                for(int i = 0; i < arrows.Count; i++)
                {
                    if(arrows[i] != null)
                    {
                        Destroy(arrows[i].gameObject);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Outro calls this once, so the arrows move a single frame's worth. At a deltaTime of 1/60,
    /// that is about 3.3 units on both x and z.
    /// </summary>
    public void ThrowArrow()
    {
        for (int i = 0; i < arrows.Count; i++)
        {
            if (arrows[i] != null)
            {
                arrows[i].transform.position = Vector3.Lerp(arrows[i].transform.position, new Vector3(arrows[i].transform.position.x + 200, arrows[i].transform.position.y, arrows[i].transform.position.z + 200), Time.deltaTime);
            }
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.contacts[0].otherCollider.name.Contains("pr_STRZALA_"))
        {
            int ouchRand = Random.Range(0, ouches.Length);
            ouch.volume = AudioManager.SoundVolume;
            ouch.clip = ouches[ouchRand];
            ouch.Play();
            testRotacja rot = GameObject.Find("pr_TARCZE").GetComponent<testRotacja>();

            CrossbowGameControl crossbow = GameObject.Find("CrossbowGameControl").GetComponent<CrossbowGameControl>();
            
            // The cap is checked before adding, so the speed can overshoot: 70 plus 20 gives 90,
            // and the next hit then sets it back to 80.
            if(rot.rotacjaMult <= 80)
            {
                rot.rotacjaMult += crossbow.speedupAmount;
            }
            else
            {
                rot.rotacjaMult = 80;
            }

            // CrossbowGameControl reads and clears isHit to start its damping window. The hit time
            // added to arrowsTimes delays the handling of the first arrow in Update.
            isHit = true;
            animSeq = true;
            animTime = Time.time;
            arrowsTimes.Add(animTime);
        }
    }
}

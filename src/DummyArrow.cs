/*
 * Moves an arrow that is stuck in a figure. Start registers it in the parent's LudekHit arrows
 * list. After 0.2 s, while it is still parented, it eases toward the sibling named
 * "refererParent". Once LudekHit unparents it and sets target, it spins toward that collider. On
 * reaching an ItemCollider, it sets its source figure running again, removes itself from that
 * figure's list, gives the crossbow an arrow and destroys itself.
 */
using UnityEngine;

[AddComponentMenu("Belrodor/Kusze/Dummy Arrow Script")]
public class DummyArrow : MonoBehaviour {
	
	public Transform target;
	public Transform source;
	private CrossbowController crossbow;

	private float goTimeInter = 0.2f;
	private float goTime;
	// Use this for initialization
	void Start () {
		goTime = Time.time + goTimeInter;
        // Requires a parent carrying LudekHit at spawn.
        transform.parent.GetComponent<LudekHit>().arrows.Add(transform);
	}
	
	// Update is called once per frame
	void Update () {	
        if(Time.time >= goTime && transform.parent != null)
        {
            Transform[] kids = transform.parent.gameObject.GetComponentsInChildren<Transform>();
            foreach(Transform kid in kids)
            {
                if(kid.gameObject.name.Contains("refererParent"))
                {
                    transform.position = Vector3.Lerp(transform.position, kid.position, Time.smoothDeltaTime * 5);
                    transform.rotation = Quaternion.Lerp(transform.rotation, kid.rotation, Time.smoothDeltaTime * 5);
                }
            }
        }
        if (target != null && transform.parent == null)
        {
            transform.Rotate(Vector3.up * 200 * Time.deltaTime, Space.Self);
            // Each frame covers a deltaTime fraction of the remaining distance, so the arrow slows
            // as it closes in.
            transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime);
        }
        //here transform is Arrow, we lerp it to the target position
	}



    void OnTriggerEnter(Collider other)
    {
        if (other.name.Contains("ItemCollider"))
        {
            if (source != null)
            {
                source.animation.CrossFade("ludek_biegnie", 0.5f);
                source.GetComponent<LudekHit>().animSeq = false;
                source.GetComponent<LudekHit>().arrows.Remove(transform);
            }
            if (other.collider.transform.parent.GetComponent<CrossbowController>() != null)
            {
                other.collider.transform.parent.GetComponent<CrossbowController>().arrowCount++;
            }
            Destroy(transform.gameObject);
        }
    }
}

using UnityEngine;

[AddComponentMenu("Belrodor/General/After Time Destroy")]
public class AfterTimeDestroy : MonoBehaviour
{
    /// <summary>
    /// Seconds after Start before the object is destroyed; measured from scene time when Start
    /// runs.
    /// </summary>
    public float timeToDestroy = 3.0f;
    private float destroyTime = 9999999f;

    // Use this for initialization
    void Start ()
    {
        destroyTime = Time.time + timeToDestroy;
    }

    // Update is called once per frame
    void Update ()
    {
        if(Time.time >= destroyTime)
        {
            Destroy(transform.gameObject);
        }
    }
}

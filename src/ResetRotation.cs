using UnityEngine;

public class ResetRotation : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the world rotation stays identity even under a rotating parent.
        transform.rotation = Quaternion.identity;
    }

}

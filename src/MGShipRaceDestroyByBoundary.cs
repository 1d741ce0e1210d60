using UnityEngine;

public class MGShipRaceDestroyByBoundary : MonoBehaviour
{

    void OnTriggerExit(Collider other)
    {
        // Removes anything that leaves the trigger volume, hazards and wrecks included.
        Destroy(other.gameObject);
        //obiekt opuszcza nasza obszar to nie ma potrzeby aby komputer musi go sledzic dalej

    }
}

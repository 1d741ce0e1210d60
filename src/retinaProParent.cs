/*
 * An empty component with no members, used only by being attached.
 */
using UnityEngine;

public class retinaProParent : MonoBehaviour
{
}

/*
 * Creates one base object per player color under this container and keeps each one's
 * P3BaseBehaviour in a four-slot table indexed by the color's integer value, so it can be looked
 * up later by index.
 */
using UnityEngine;

public class BaseContainer : MonoBehaviour
{
    public GameObject source;
    
    /// <summary>
    /// Slots stay null until Create is called for that color.
    /// </summary>
    private P3BaseBehaviour[] BaseTab = new P3BaseBehaviour[4];

    public void Create(PlayerColor playerColor)
    {
        GameObject go = Instantiate(source, Vector3.zero, Quaternion.identity) as GameObject;

        go.transform.parent = transform;
        BaseTab[(int)playerColor] = go.GetComponent<P3BaseBehaviour>();
        BaseTab[(int)playerColor].SetBase(playerColor);
    }

    /// <summary>
    /// An index outside 0 to 3 raises an assertion and returns null. A valid index can still return
    /// null if no base was created for it.
    /// </summary>
    public P3BaseBehaviour GetBaseByIndex(int id)
    {
        if (id < 0 || id > 3)
        {
            A.ssert(false, "Incorrect base color: " + id);
        }
        else
        {
            return BaseTab[id];
        }

        return null;
    }

    /// <summary>
    /// BaseTab is created with four slots in its initializer, so this returns 4.
    /// </summary>
    public int GetLength()
    {
        if (BaseTab != null)
        {
            return BaseTab.Length;
        }

        return 0;
    }
}

/*
 * Static logging filter over Unity's Debug: a message is written when its priority is at or above
 * ActiveMessageLayer.
 */
using UnityEngine;

public class DebugLayer : MonoBehaviour
{
    public enum MessagePriority
    {
        LEVEL_NONE,
        LEVEL_0,
        LEVEL_1,
        LEVEL_2,
        LEVEL_ALL
    }

    public static MessagePriority ActiveMessageLayer = MessagePriority.LEVEL_2;

    public static MessagePriority GetMessagePriority()
    {
        return ActiveMessageLayer;
    }

    public static void SendLog(string msg, MessagePriority lvl)
    {
        // Only this overload prefixes a time stamp.
        if (lvl >= ActiveMessageLayer)
            Debug.Log(System.DateTime.Now.ToString("HH:mm:ss.fff") + " " + msg);
    }

    public static void SendLog(string msg)
    {
        // Has no level argument and logs only when the active layer is LEVEL_0 or lower, so at the
        // default LEVEL_2 it is silent.
        if(ActiveMessageLayer <= MessagePriority.LEVEL_0)
        Debug.Log(msg);
    }

    public static void SendWarning(string msg, MessagePriority lvl)
    {
        if (lvl >= ActiveMessageLayer)
            Debug.LogWarning(msg);
    }

    public static void SendError(string msg, MessagePriority lvl)
    {
        if (lvl >= ActiveMessageLayer)
            Debug.LogError(msg);
    }
}

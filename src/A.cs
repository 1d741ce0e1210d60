/*
 * Writes messages to the console and to DebugLayer, filtered by a numeric level. lert always emits
 * a message framed by "!!!" lines, ssert calls lert when its condition is false, and the short
 * helpers turn game enums into text.
 */
using System;

/// <summary>
/// Kinds of console output, each shown when A.InfoLevel reaches its level.
/// </summary>
public enum ConsoleLogType { Statistic = 1, Analysis = 2, GameResult = 3 }

public class A
{
    /// <summary>
    /// Messages whose level is at most this value are shown. The default of 2 shows Statistic and
    /// Analysis output but hides GameResult (3).
    /// </summary>
    public static int InfoLevel = 2;

    public static void lert(string Message)
    {
        Console.WriteLine("\r\n!!!\r\n" + Message + "\r\n");

        DebugLayer.SendLog("\r\n!!!\r\n" + Message + "\r\n", DebugLayer.MessagePriority.LEVEL_2);
    }

    /// <summary>
    /// The empty true branch means only a false condition does anything. It reports through lert,
    /// so the message always prints regardless of InfoLevel.
    /// </summary>
    public static void ssert(bool Cond, string Message)
    {
        if (Cond)
        {
        }
        else
            lert(Message);
    }

    public static string pc(PlayerColor color) { return color.ToString(); }

    public static string ot(TdObject obj) { return obj.ToString(); }

    public static string sp(TdSuperpower Power) { return Power.ToString(); }

    public static string cp(ClashPhase Phase) { return Phase.ToString(); }
    public static string csp(ClashSubPhase SubPhase) { return SubPhase.ToString(); }

    public static void Write(string Message, int Level=2)
    {
        // A larger level means a less important message, so it is dropped once it exceeds
        // InfoLevel.
        if (Level > InfoLevel)
            return;
        Console.WriteLine(Message);

        DebugLayer.SendLog(Message, DebugLayer.MessagePriority.LEVEL_2);
    }

    public static void Write(string Message, ConsoleLogType Type)
    {
        Write(Message, (int)Type);
    }
}

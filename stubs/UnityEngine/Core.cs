// Stand-in for the Unity engine (UnityEngine): not Unity itself, a plain headless replacement
// with only the members the game's scripts call.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        public string name { get; set; }
    }

    public class Component : Object { }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    /// <summary>Unity's log: everything goes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
    }

    public static class Time
    {
        public static float time;
    }
}

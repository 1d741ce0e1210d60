// Stand-in for the Unity engine (UnityEngine): not Unity itself, a plain headless replacement
// with only the members the game's scripts call. This file: log, input, screen, physics queries, GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The engine's log: everything goes to standard error; nothing is drawn.</summary>
	public sealed class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public enum KeyCode { None = 0, A = 97, S = 115 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		readonly Vector2 pos;
		readonly TouchPhase ph;

		/// <summary>A touch to feed with Input.SetTouches (screen pixels, origin bottom left).</summary>
		public Touch(Vector2 position, TouchPhase phase) { pos = position; ph = phase; }

		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return ph; } }
	}

	/// <summary>
	/// What the device (the host) or a test feeds in. Touches and clicks count for the next frame only
	/// (cleared when PlayerLoop.Step ends); a key stays down until released with SetKey(key, false),
	/// which makes GetKeyUp true for the next frame.
	/// </summary>
	public sealed class Input
	{
		static Touch[] current = new Touch[0];
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		internal static readonly List<Vector2> clicks = new List<Vector2>();

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

		public static void SetTouches(params Touch[] touches) { current = touches ?? new Touch[0]; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key);
			else if (held.Remove(key)) released.Add(key);
		}

		/// <summary>A click (mouse up) at a point in GUI space (pixels, origin top left), for GUI.Button.</summary>
		public static void FeedClick(float x, float y) { clicks.Add(new Vector2(x, y)); }

		internal static void EndFrame()
		{
			current = new Touch[0];
			released.Clear();
			clicks.Clear();
		}

		internal static void Clear() { EndFrame(); held.Clear(); }
	}

	public sealed class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>No physics world: rays and overlaps find nothing.</summary>
	public sealed class Physics
	{
		/// <summary>The physics engine's part: a host or test may answer rays (origin, direction, max distance); none finds nothing.</summary>
		public static Func<Vector3, Vector3, float, RaycastHit?> raycastHandler;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			RaycastHit? hit = raycastHandler == null ? null : raycastHandler(origin, direction, distance);
			hitInfo = hit ?? default(RaycastHit);
			return hit.HasValue;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
	}

	/// <summary>Draws nothing; a button is pressed in a frame where a click (Input.FeedClick) or an ending touch fell inside it.</summary>
	public sealed class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin { name = "GameSkin" };

		public static bool Button(Rect position, string text)
		{
			foreach (Vector2 p in Input.clicks)
				if (position.Contains(p)) return true;
			foreach (Touch t in Input.touches)
				if (t.phase == TouchPhase.Ended && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y))) return true;
			return false;
		}

		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, Texture image, GUIStyle style) { }
	}

	public class GUILayoutOption { }

	public sealed class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public sealed class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}

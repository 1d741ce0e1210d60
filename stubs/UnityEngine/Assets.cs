// Stand-in for the Unity engine (UnityEngine): not Unity itself, a plain headless replacement
// with only the members the game's scripts call. This file: assets, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal Texture() { }
	}

	public class Texture2D : Texture
	{
		internal Color[] pixels;
		internal int width, height;

		internal Texture2D() { }

		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[Math.Max(0, width * height)]; }

		public void SetPixel(int x, int y, Color color)
		{
			if (pixels != null && x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}

		public void Apply() { }
	}

	public class Shader : Object
	{
		internal Shader() { }

		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();

		internal Material() { }

		public Material(Shader shader) { this.shader = shader; }

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; }

		public void SetColor(string propertyName, Color color)
		{
			if (propertyName == "_Color") this.color = color;
			else props[propertyName] = color;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			if (propertyName == "_MainTex") mainTexture = texture;
			else props[propertyName] = texture;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { props[propertyName + "_Offset"] = offset; }

		internal override Object CloneAsset()
		{
			var m = (Material)base.CloneAsset();
			m.props = new Dictionary<string, object>(props);
			return m;
		}
	}

	public class Mesh : Object
	{
		public Mesh() { }

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void RecalculateNormals() { }
	}

	public class TextAsset : Object
	{
		string _text = "";

		internal TextAsset() { }

		/// <summary>A text asset with the given contents (for a host registering one with Resources.Register).</summary>
		public TextAsset(string text) { _text = text ?? ""; }

		public string text { get { return _text; } }
	}

	public class AudioClip : Object
	{
		internal AudioClip() { }

		/// <summary>Seconds; placeholders last one second (a host can set another length).</summary>
		public float length { get; set; } = 1f;
	}

	public class AnimationClip : Object
	{
		public AnimationClip() { }

		/// <summary>Seconds; clips made by name last one second (a host can set another length).</summary>
		public float length { get; set; } = 1f;
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float bounciness { get; set; }
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s)) styles[styleName] = s = new GUIStyle();
			return s;
		}
	}

	public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }
	public enum FontStyle { Normal = 0, Bold = 1 }

	public class GUIStyle
	{
		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			alignment = other.alignment;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
		}

		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	/// <summary>
	/// Assets by path. Prefabs (and any other asset) are what the host registered (Register / CreatePrefab);
	/// art that was not registered (textures, sounds, materials, shaders, text, clips) is a blank placeholder
	/// of the asked type named after the path; an unregistered prefab is null.
	/// </summary>
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		/// <summary>Registers an asset under a path; a GameObject becomes a prefab: out of the scene, copied by Instantiate.</summary>
		public static void Register(string path, Object asset)
		{
			var g = asset as GameObject;
			if (g != null)
			{
				var tree = new List<GameObject>();
				g.Collect(tree);
				foreach (GameObject x in tree)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour) Coroutine.Stop((MonoBehaviour)c, null);
				foreach (GameObject x in tree) x.isAsset = true;
			}
			registered[path] = asset;
		}

		/// <summary>A new, empty prefab registered under the path (named after its last part). Objects parented
		/// under it become part of it; scripts added to it get no Awake until they are instantiated.</summary>
		public static GameObject CreatePrefab(string path)
		{
			var g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			g.isAsset = true;
			registered[path] = g;
			return g;
		}

		internal static void Clear()
		{
			foreach (Object o in registered.Values)
				if (o is GameObject) PlayerLoop.DestroyNow(o);
			registered.Clear();
			placeholders.Clear();
		}

		internal static void Forget(Object o)
		{
			foreach (KeyValuePair<string, Object> p in new List<KeyValuePair<string, Object>>(placeholders))
				if (ReferenceEquals(p.Value, o)) placeholders.Remove(p.Key);
		}

		/// <summary>The asset at the path, of the type the caller casts the result to.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Object Load(string path)
		{
			Object r;
			if (registered.TryGetValue(path, out r) && r) return r;
			return Placeholder(path, AskedType(new StackFrame(1, false)));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object r;
			if (registered.TryGetValue(path, out r) && r)
			{
				if (systemTypeInstance.IsInstanceOfType(r)) return r;
				if (r is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance)) return ((GameObject)r).GetComponent(systemTypeInstance);
			}
			return Placeholder(path, systemTypeInstance);
		}

		static Object Placeholder(string path, Type type)
		{
			if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(GameObject).IsAssignableFrom(type)
				|| typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			string key = type.FullName + "|" + path;
			Object o;
			if (placeholders.TryGetValue(key, out o)) return o;
			o = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			o.name = path.Substring(path.LastIndexOf('/') + 1);
			placeholders[key] = o;
			return o;
		}

		/// <summary>The type the calling code casts Load's result to ("as T" or "(T)" right after the call), if any.</summary>
		static Type AskedType(StackFrame frame)
		{
			try
			{
				MethodBase m = frame.GetMethod();
				int at = frame.GetILOffset();
				byte[] il = m == null ? null : m.GetMethodBody()?.GetILAsByteArray();
				if (il == null || at < 0) return null;
				for (int i = at; i + 10 <= il.Length && i < at + 24; i++)
				{
					if (il[i] != 0x28) continue;   // call
					MethodBase callee;
					try { callee = m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)); }
					catch (ArgumentException) { continue; }
					if (callee.DeclaringType != typeof(Resources) || callee.Name != "Load") continue;
					byte next = il[i + 5];
					if (next != 0x74 && next != 0x75) return null;   // castclass / isinst
					Type[] ta = m.DeclaringType != null && m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
					Type[] ma = m.IsGenericMethod ? m.GetGenericArguments() : null;
					return m.Module.ResolveType(BitConverter.ToInt32(il, i + 6), ta, ma);
				}
			}
			catch (Exception) { }
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			if (!ReferenceEquals(assetToUnload, null)) Forget(assetToUnload);
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}

	/// <summary>
	/// Int, float and string values kept in one file across runs. Its place: PlayerPrefs.filePath, else the
	/// UNITY_PLAYERPREFS_PATH environment variable, else ~/.unity-standin/PlayerPrefs.txt (the temp folder without a home).
	/// </summary>
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string path;

		public static string filePath
		{
			get
			{
				if (path != null) return path;
				string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH");
				if (!string.IsNullOrEmpty(env)) return env;
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				if (string.IsNullOrEmpty(home)) home = Path.GetTempPath();
				return Path.Combine(home, ".unity-standin", "PlayerPrefs.txt");
			}
			set { path = value; values = null; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				try
				{
					if (File.Exists(filePath))
						foreach (string line in File.ReadAllLines(filePath, Encoding.UTF8))
						{
							string[] p = line.Split('\t');
							if (p.Length != 3) continue;
							string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
							if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
							else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
							else values[key] = v;
						}
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: can't read " + filePath + ": " + e.Message); }
				return values;
			}
		}

		static void Save()
		{
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Values)
			{
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			try
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
			}
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: can't write " + filePath + ": " + e.Message); }
		}

		static void Set(string key, object value) { Values[key] = value; Save(); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

		public static void DeleteAll() { Values.Clear(); Save(); }

		public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : 0; }

		public static void SetInt(string key, int value) { Set(key, value); }

		public static float GetFloat(string key) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f; }

		public static void SetFloat(string key, float value) { Set(key, value); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetString(string key, string value) { Set(key, value ?? ""); }
	}
}

// Stand-in for the Unity engine (UnityEngine): not Unity itself, a plain headless replacement
// with only the members the game's scripts call. This file: the player loop, Time, coroutines,
// scene loading (Application) and AsyncOperation.
//
// How a host (the program's start, or a test) drives it:
//   PlayerLoop.Step(dt)            one frame of dt seconds (scaled by Time.timeScale for game time)
//   PlayerLoop.Step()              one frame of PlayerLoop.frameStep seconds (default 1/60)
//   PlayerLoop.RunFrames(n[, dt])  n frames;  PlayerLoop.RunSeconds(s[, dt])  frames until s seconds of steps passed
//   PlayerLoop.RunUntil(cond, maxFrames[, dt])  frames until cond() is true (returns whether it became true)
//   PlayerLoop.Reset()             destroys every object, stops coroutines, clears prefabs, input and time
//   PlayerLoop.frameCount, PlayerLoop.simulatedRealtime (realtimeSinceStartup follows the steps instead of the clock)
//   PlayerLoop.ExceptionCount / LastException: exceptions the game's code threw inside the loop (logged, as the
//     engine does); PlayerLoop.rethrowExceptions = true lets them escape instead.
//   Application.levelLoader = (name, index, additive) => { ...build the scene... }   scene loading
//   Resources.Register(path, obj) / Resources.CreatePrefab(path)   prefabs and assets for Resources.Load
//   Input.SetTouches(...), Input.SetKey(key, down), Input.FeedClick(x, y), Screen.width/height   input
// One frame: pending scene loads, FixedUpdate (0.02 s game-time steps) and WaitForFixedUpdate, Start of new
// scripts, Update, coroutine steps, InvokeRepeating calls, animation/sound clocks, LateUpdate, OnGUI,
// WaitForEndOfFrame, end-of-frame destruction, then this frame's input is cleared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static float frameStep = 1f / 60f;
		public static int frameCount { get; private set; }
		public static bool simulatedRealtime;
		public static bool rethrowExceptions;
		public static int ExceptionCount;
		public static Exception LastException;

		internal const float fixedDeltaTime = 0.02f;
		internal static float fixedTime;
		internal static int tick;   // counts phases, so a coroutine scheduled in a phase waits for the next one
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Repeat> invokes = new List<Repeat>();
		internal static readonly List<Action> pendingLoads = new List<Action>();

		internal class Repeat
		{
			internal MonoBehaviour owner;
			internal MethodInfo method;
			internal float next, rate;
		}

		public static void Step() { Step(frameStep); }

		public static void RunFrames(int n) { RunFrames(n, frameStep); }

		public static void RunFrames(int n, float dt) { for (int i = 0; i < n; i++) Step(dt); }

		public static void RunSeconds(float seconds) { RunSeconds(seconds, frameStep); }

		public static void RunSeconds(float seconds, float dt)
		{
			for (float t = 0f; t < seconds - dt * 0.001f; t += dt) Step(dt);
		}

		public static bool RunUntil(Func<bool> condition, int maxFrames) { return RunUntil(condition, maxFrames, frameStep); }

		public static bool RunUntil(Func<bool> condition, int maxFrames, float dt)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step(dt);
			}
			return condition();
		}

		/// <summary>One frame of dt real seconds.</summary>
		public static void Step(float dt)
		{
			if (dt < 0f) dt = 0f;
			frameCount++;
			Time.Advance(dt);
			while (pendingLoads.Count > 0)
			{
				Action load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				load();
			}
			int fixedSteps = 0;
			while (fixedTime + fixedDeltaTime <= Time.time && fixedSteps++ < 17)
			{
				fixedTime += fixedDeltaTime;
				Time.inFixedStep = true;
				EachScript("FixedUpdate", true);
				Coroutine.Resume(Coroutine.Phase.Fixed);
				Time.inFixedStep = false;
			}
			if (fixedTime + fixedDeltaTime <= Time.time) fixedTime = Time.time;
			for (int pass = 0; pass < 4 && StartNew(); pass++) { }
			EachScript("Update", true);
			Coroutine.Resume(Coroutine.Phase.Frame);
			RunInvokes();
			foreach (GameObject g in GameObject.live.ToArray())
				if (g.Running)
					foreach (Component c in g.components.ToArray())
						if (c is Animation && !c.destroyed && ((Animation)c).enabled) ((Animation)c).Advance(Time.deltaTime);
			EachScript("LateUpdate", true);
			EachScript("OnGUI", true);
			Coroutine.Resume(Coroutine.Phase.EndOfFrame);
			while (pendingDestroy.Count > 0)
			{
				Object[] all = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in all) DestroyNow(o);
			}
			Input.EndFrame();
		}

		/// <summary>Destroys every object, forgets coroutines, invokes, prefabs, loads and input; time starts again at 0.</summary>
		public static void Reset()
		{
			foreach (GameObject g in GameObject.live.ToArray())
				if (g.transform.parentT == null) DestroyNow(g);
			GameObject.live.Clear();
			Coroutine.running.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			pendingLoads.Clear();
			Resources.Clear();
			Input.Clear();
			Time.Reset();
			fixedTime = 0f;
			frameCount = 0;
		}

		static bool StartNew()
		{
			bool any = false;
			foreach (MonoBehaviour mb in Scripts())
			{
				if (mb.started || mb.disabled || !mb.awoken || mb.destroyed || !mb.go.Running) continue;
				mb.started = any = true;
				MethodInfo m = FindMethod(mb.GetType(), "Start", 0);
				if (m == null) continue;
				object r = Call(mb, m, null);
				if (r is IEnumerator && !mb.destroyed) Coroutine.Begin(mb, (IEnumerator)r, null);
			}
			return any;
		}

		static List<MonoBehaviour> Scripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in GameObject.live.ToArray())
				if (g.Running)
					foreach (Component c in g.components)
						if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		/// <summary>Calls a message on every enabled, running script (started ones when startedOnly).</summary>
		static void EachScript(string message, bool startedOnly)
		{
			foreach (MonoBehaviour mb in Scripts())
			{
				if (mb.disabled || mb.destroyed || !mb.go.Running || (startedOnly && !mb.started)) continue;
				MethodInfo m = FindMethod(mb.GetType(), message, 0);
				if (m != null) Call(mb, m, null);
			}
		}

		static void RunInvokes()
		{
			foreach (Repeat r in invokes.ToArray())
			{
				if (r.owner.destroyed) { invokes.Remove(r); continue; }
				if (!r.owner.go.Running) continue;
				for (int n = 0; Time.time >= r.next && n < 1000; n++)
				{
					Call(r.owner, r.method, null);
					if (r.rate <= 0f) { invokes.Remove(r); break; }
					r.next += r.rate;
				}
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		/// <summary>OnDisable and OnDestroy of the scripts, then the object, its children and its components are gone.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			var g = obj as GameObject;
			var c = obj as Component;
			if (c is Transform) { g = c.go; c = null; }
			if (g != null)
			{
				DisableTree(g);
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.go);
				foreach (Component k in g.components.ToArray()) if (!(k is Transform)) DestroyComponent(k);
				g.transform.Attach(null);
				g.destroyed = g.transform.destroyed = true;
				GameObject.live.Remove(g);
				return;
			}
			if (c != null) { DestroyComponent(c); return; }
			obj.destroyed = true;
			Resources.Forget(obj);
		}

		/// <summary>Every script of a tree that goes gets OnDisable before any of its objects is gone.</summary>
		static void DisableTree(GameObject g)
		{
			foreach (Component k in g.components.ToArray())
			{
				var mb = k as MonoBehaviour;
				if (mb != null && mb.awoken && !mb.disabled && !mb.destroyed && mb.go.Running)
				{
					CallHook(mb, "OnDisable");
					mb.disabled = true;
				}
			}
			foreach (Transform child in g.transform.children.ToArray()) DisableTree(child.go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.awoken && !mb.disabled && mb.go.Running) CallHook(mb, "OnDisable");
				Coroutine.Stop(mb, null);
				if (mb.awoken) CallHook(mb, "OnDestroy");
			}
			c.destroyed = true;
			if (c.go != null) c.go.components.Remove(c);
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>The method of that name, public or not, declared on the type or a base; with the wanted number of parameters first, else the other (0 or 1).</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			found = Lookup(type, name, parameters) ?? Lookup(type, name, 1 - parameters);
			methods[key] = found;
			return found;
		}

		static MethodInfo Lookup(Type type, string name, int parameters)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters) return m;
			return null;
		}

		internal static void CallHook(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m != null && m.GetParameters().Length == 0) Call(mb, m, null);
		}

		/// <summary>Calls the game's code as the engine does: an exception is logged and the loop goes on.</summary>
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return null;
		}

		internal static void Report(Exception e)
		{
			ExceptionCount++;
			LastException = e;
			if (rethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
			Console.Error.WriteLine("Exception: " + e);
		}
	}

	public sealed class Time
	{
		static float _time, _delta, _smooth;
		static float _timeScale = 1f;
		static double realOffset;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

		public static float time { get { return _time; } }
		internal static bool inFixedStep;

		/// <summary>The frame's game-time step (the fixed step, 0.02 s, inside FixedUpdate).</summary>
		public static float deltaTime { get { return inFixedStep ? PlayerLoop.fixedDeltaTime : _delta; } }
		public static float smoothDeltaTime { get { return _smooth; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0f ? 0f : value; } }

		/// <summary>The real clock since start (or the sum of the steps when PlayerLoop.simulatedRealtime).</summary>
		public static float realtimeSinceStartup
		{
			get { return (float)(PlayerLoop.simulatedRealtime ? realOffset : clock.Elapsed.TotalSeconds); }
		}

		internal static void Advance(float dt)
		{
			_delta = dt * _timeScale;
			_time += _delta;
			_smooth = PlayerLoop.frameCount <= 1 ? _delta : _smooth + (_delta - _smooth) * 0.2f;
			realOffset += dt;
		}

		internal static void Reset() { inFixedStep = false; _time = _delta = _smooth = 0f; _timeScale = 1f; realOffset = 0.0; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A running routine; yielding one waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Frame, Fixed, EndOfFrame }

		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		Phase phase;
		int stamp, readyFrame;
		float until;
		object waitFor;

		Coroutine() { }

		/// <summary>Runs the routine at once up to its first yield.</summary>
		internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (owner.go == null || !owner.go.Running)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			running.Add(c);
			c.Advance();
			return c;
		}

		void Advance()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { more = false; PlayerLoop.Report(e); }
			if (done) return;
			if (!more) { Finish(new[] { this }); return; }
			object y = routine.Current;
			phase = Phase.Frame;
			stamp = PlayerLoop.tick;
			readyFrame = PlayerLoop.frameCount + 1;
			until = 0f;
			waitFor = null;
			if (y is WaitForSeconds) until = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForFixedUpdate) phase = Phase.Fixed;
			else if (y is WaitForEndOfFrame) phase = Phase.EndOfFrame;
			else if (y is Coroutine || y is AsyncOperation) waitFor = y;
			else if (y is IEnumerator) waitFor = Begin(owner, (IEnumerator)y, null);
			if (waitFor is Coroutine && ((Coroutine)waitFor).done) waitFor = null;
		}

		/// <summary>Ends the routines, then lets the ones that waited for them go on at once.</summary>
		static void Finish(IList<Coroutine> ended)
		{
			foreach (Coroutine c in ended) { c.done = true; running.Remove(c); }
			foreach (Coroutine w in running.ToArray())
				if (!w.done && w.waitFor is Coroutine && ended.Contains((Coroutine)w.waitFor)) { w.waitFor = null; w.Advance(); }
		}

		internal static void Stop(MonoBehaviour owner, string method)
		{
			List<Coroutine> ended = running.FindAll(c => c.owner == (object)owner && (method == null || c.method == method));
			if (ended.Count > 0) Finish(ended);
		}

		bool Ready(Phase p)
		{
			if (done || phase != p || stamp >= PlayerLoop.tick) return false;
			if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
			if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
			return p != Phase.Frame || (PlayerLoop.frameCount >= readyFrame && Time.time >= until);
		}

		internal static void Resume(Phase p)
		{
			PlayerLoop.tick++;
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.Running) { Finish(new[] { c }); continue; }
				if (c.Ready(p)) c.Advance();
			}
		}
	}

	/// <summary>A scene load or asset unload; done on a following frame.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
	}

	public enum RuntimePlatform { WindowsEditor = 7, LinuxPlayer = 13 }

	public sealed class Application
	{
		/// <summary>
		/// The host's scene builder: called at the start of the frame after a LoadLevel* call with the level's name
		/// (null when loaded by index), its index (-1 when loaded by name) and whether it is additive. A non-additive
		/// load first destroys every object of the scene but those kept by DontDestroyOnLoad. With no loader nothing is added.
		/// </summary>
		public static Action<string, int, bool> levelLoader;

		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		public static void LoadLevel(int index) { Load(null, index, false); }

		public static void LoadLevelAdditive(string name) { Load(name, -1, true); }

		public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, -1, false); }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Load(levelName, -1, true); }

		static AsyncOperation Load(string name, int index, bool additive)
		{
			var op = new AsyncOperation();
			PlayerLoop.pendingLoads.Add(() =>
			{
				if (!additive)
					foreach (GameObject g in GameObject.live.ToArray())
						if (!g.isAsset && !g.keepOnLoad && g.transform.parentT == null) PlayerLoop.DestroyNow(g);
				if (levelLoader != null)
				{
					try { levelLoader(name, index, additive); }
					catch (Exception e) { PlayerLoop.Report(e); }
				}
				op.done = true;
			});
			return op;
		}
	}
}

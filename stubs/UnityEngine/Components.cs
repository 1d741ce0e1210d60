// Stand-in for the Unity engine (UnityEngine): not Unity itself, a plain headless replacement
// with only the members the game's scripts call. This file: the engine's own components. Rendering,
// physics, animation and sound are not rebuilt: these keep their state plainly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum RigidbodyConstraints { None = 0, FreezeRotationY = 32 }
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }

	public class Renderer : Component
	{
		Material mat;

		public bool enabled { get; set; } = true;

		/// <summary>This renderer's material (a plain one is made on first use).</summary>
		public Material material
		{
			// A new material with no shader is made on first use here, whereas Unity copies the
			// renderer's shared material and assigns that copy.
			get { if (mat == null) mat = new Material((Shader)null) { name = name + " (Instance)" }; return mat; }
			set { mat = value; }
		}

		/// <summary>
		/// Here the box is centred on the transform with lossyScale as its size; Unity gives the
		/// world-space box around what the renderer draws.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		internal override Component CloneComponent()
		{
			var r = (Renderer)base.CloneComponent();
			if (mat != null) r.mat = (Material)mat.CloneAsset();
			return r;
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		internal Color startColor = Color.white, endColor = Color.white;
		internal float startWidth = 1f, endWidth = 1f;

		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Length) positions[index] = position; }

		public void SetVertexCount(int count) { Array.Resize(ref positions, Math.Max(0, count)); }

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

		internal override Component CloneComponent()
		{
			var l = (LineRenderer)base.CloneComponent();
			l.positions = (Vector3[])positions.Clone();
			return l;
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
		public float velocityScale { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public PhysicMaterial material { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class MeshCollider : Collider { }

	/// <summary>Keeps velocity; forces add to it (no simulation moves the body).</summary>
	public class Rigidbody : Component
	{
		public Vector3 angularVelocity { get; set; }

		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		public bool IsSleeping() { return velocity.sqrMagnitude < 1E-4f && angularVelocity.sqrMagnitude < 1E-4f; }

		public void WakeUp() { }

		static Vector3 Change(Vector3 force, ForceMode mode, float mass)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: return force * (PlayerLoop.fixedDeltaTime / m);
				case ForceMode.Impulse: return force / m;
				default: return force;
			}
		}

		/// <summary>
		/// Velocity changes at once here. Unity holds the force until the next physics step, so
		/// velocity read just after the call is still unchanged there.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity = velocity + Change(force, mode, mass); }

		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(Quaternion.Rotate(transform.rotation, force), mode); }

		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			if (!isKinematic) angularVelocity = angularVelocity + Change(Quaternion.Rotate(transform.rotation, torque), mode, mass);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 0f ? d / dist : Vector3.up) * (explosionForce * k), mode);
		}
	}

	/// <summary>A contact the engine would report; a host or test can make one to send OnCollision* messages.</summary>
	public class Collision
	{
		readonly GameObject other;
		readonly ContactPoint[] points;

		public Collision(GameObject other, params ContactPoint[] contacts) { this.other = other; points = contacts ?? new ContactPoint[0]; }

		public GameObject gameObject { get { return other; } }
		public ContactPoint[] contacts { get { return points; } }
	}

	public struct ContactPoint
	{
		readonly Collider own, other;

		public ContactPoint(Collider thisCollider, Collider otherCollider) { own = thisCollider; other = otherCollider; }

		public Collider thisCollider { get { return own; } }
		public Collider otherCollider { get { return other; } }
	}

	/// <summary>Plays clips by name; a clip is playing until its length has passed (unless it loops).</summary>
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		/// <summary>Gives the animation a clip under a name (a host's way to set clip lengths).</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = Find(newName);
			if (s == null) states.Add(new AnimationState(this, clip, newName));
			else s.clip = clip;
		}

		AnimationState Find(string name) { return states.Find(s => s.name == name); }

		/// <summary>The state of the clip of that name (made on first use, with a clip of that name).</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = Find(name);
				if (s == null)
				{
					AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
					s = new AnimationState(this, c, name);
					states.Add(s);
				}
				return s;
			}
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public bool IsPlaying(string name) { AnimationState s = Find(name); return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			foreach (AnimationState o in states) if (o != s) o.enabled = false;
			s.enabled = true;
			s.time = 0f;
			s.weight = 1f;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		/// <summary>
		/// fadeLength is ignored here: other states stop at once and the clip starts at full
		/// weight, unlike Unity, which blends the weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState s = this[animation];
			if (!s.enabled) Play(animation);
			else foreach (AnimationState o in states) if (o != s) o.enabled = false;
		}

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }

		public void Stop(string name) { AnimationState s = Find(name); if (s != null) { s.enabled = false; s.time = 0f; } }

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (w != WrapMode.Loop && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) { s.enabled = false; s.time = 0f; }
			}
		}

		internal override Component CloneComponent()
		{
			var a = (Animation)base.CloneComponent();
			a.states = states.ConvertAll(s => s.CopyFor(a));
			return a;
		}
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return exists != null; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal readonly Animation owner;
		internal AnimationClip clip_;
		internal readonly string name;

		internal AnimationState(Animation owner, AnimationClip clip, string name) { this.owner = owner; clip_ = clip; this.name = name; }

		internal AnimationState CopyFor(Animation a)
		{
			return new AnimationState(a, clip_, name) { enabled = enabled, weight = weight, wrapMode = wrapMode, time = time, speed = speed };
		}

		/// <summary>Playing.</summary>
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip_ != null ? clip_.length : 0f; } }
		public AnimationClip clip { get { return clip_; } internal set { clip_ = value; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}
	}

	/// <summary>Keeps its clip and settings; playing until the clip's length has passed (unless it loops).</summary>
	public class AudioSource : Behaviour
	{
		bool playing;
		float startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerPause { get; set; }
		public int priority { get; set; } = 128;
		public AudioRolloffMode rolloffMode { get; set; }

		float Rate { get { return Math.Abs(pitch) > 1E-06f ? Math.Abs(pitch) : 1f; } }

		public float time
		{
			get { return playing ? (Time.time - startedAt) * Rate : 0f; }
			set { startedAt = Time.time - value / Rate; }
		}

		public bool isPlaying { get { return playing && clip != null && (loop || time < clip.length); } }

		public void Play() { playing = true; startedAt = Time.time; }

		public void Stop() { playing = false; }

		/// <summary>
		/// Does nothing in this stub; Unity plays the clip once, without replacing the source's
		/// clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }

		/// <summary>
		/// Does nothing in this stub; Unity creates a temporary object with an audio source that
		/// plays the clip at that position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}

	/// <summary>An orthographic-style mapping between screen and world; no rendering.</summary>
	public class Camera : Behaviour
	{
		float? _aspect;

		/// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					var c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public float aspect { get { return _aspect ?? (float)Screen.width / Math.Max(1, Screen.height); } set { _aspect = value; } }
		public float orthographicSize { get; set; } = 5f;

		public Ray ScreenPointToRay(Vector3 position)
		{
			var local = new Vector3((position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				(position.y / Screen.height - 0.5f) * 2f * orthographicSize, 0f);
			// Always maps orthographically here; Unity casts perspective rays from a camera that
			// is not orthographic.
			return new Ray(transform.position + Quaternion.Rotate(transform.rotation, local), transform.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
			return new Vector3((l.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				(l.y / (2f * orthographicSize) + 0.5f) * Screen.height, l.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying { get { return playing; } }
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Emits nothing in this stub, unlike Unity, which spawns count particles at once.
		/// </summary>
		public void Emit(int count) { }
		/// <summary>
		/// Here this only reports the playing flag; Unity stays alive after Stop while emitted
		/// particles remain.
		/// </summary>
		public bool IsAlive() { return playing; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}

// Stand-in for the Unity engine (UnityEngine): not Unity itself, a plain headless replacement
// with only the members the game's scripts call. This file: the Transform hierarchy and its maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	/// <summary>Position, rotation and scale relative to the parent; world values go through the parent chain.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lpos = Vector3.zero, lscale = Vector3.one;
		Quaternion lrot = Quaternion.identity;

		internal Transform() { }

		internal override Component CloneComponent() { return null; }

		internal void CopyLocal(Transform t) { lpos = t.lpos; lrot = t.lrot; lscale = t.lscale; }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }

		public Vector3 position
		{
			get { return parentT == null ? lpos : parentT.TransformPoint(lpos); }
			set { lpos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? lrot : parentT.rotation * lrot; }
			set { lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		/// <summary>
		/// Multiplies the local scales component by component and ignores rotation, whereas Unity
		/// takes the value from the world matrix, so the two differ under rotated, unevenly scaled
		/// parents.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale); } }

		public Vector3 forward { get { return Quaternion.Rotate(rotation, Vector3.forward); } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 right { get { return Quaternion.Rotate(rotation, Vector3.right); } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		public int childCount { get { return children.Count; } }

		/// <summary>Setting keeps the world position, rotation and scale, as the engine does.</summary>
		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (value == parentT) return;
				for (Transform p = value; p != null; p = p.parentT)
					if (p == this) { Debug.LogError("Cannot make a transform a child of itself or its children"); return; }
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				go.ChangeActivation(() => Attach(value));
				position = wp;
				rotation = wr;
				Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
				lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
		}

		/// <summary>Re-parents without touching the local values; under a prefab the object becomes part of the prefab.</summary>
		internal void Attach(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p == null) return;
			p.children.Add(this);
			if (p.go.isAsset)
			{
				var tree = new List<GameObject>();
				go.Collect(tree);
				foreach (GameObject g in tree) g.isAsset = true;
			}
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = lpos + Quaternion.Rotate(lrot, Vector3.Scale(lscale, position));
			return parentT == null ? p : parentT.TransformPoint(p);
		}

		/// <summary>
		/// This is internal in this stub, whereas Unity's InverseTransformPoint is public, so
		/// scripts cannot call it here.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentT == null ? position : parentT.InverseTransformPoint(position);
			p = Quaternion.Rotate(Quaternion.Inverse(lrot), p - lpos);
			return new Vector3(Div(p.x, lscale.x), Div(p.y, lscale.y), Div(p.z, lscale.z));
		}

		/// <summary>Child by name, or by a path of names separated by '/'.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) lrot = lrot * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

		/// <summary>Turns about an axis given in the object's own space.</summary>
		public void Rotate(Vector3 axis, float angle) { lrot = lrot * Quaternion.AngleAxis(angle, axis); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + Quaternion.Rotate(q, position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? Quaternion.Rotate(rotation, translation) : translation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}
	}
}

// Stand-in for Unity's engine: the Transform hierarchy with local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		/// <summary>
		/// Read-only here; Unity also lets localEulerAngles be set.
		/// </summary>
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } }

		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }

		/// <summary>
		/// Read-only here; setting forward in Unity turns the transform to face the given
		/// direction.
		/// </summary>
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Matrix4x4 localToWorldMatrix { get { Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl); return parentT == null ? m : parentT.localToWorldMatrix * m; } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		// Reparenting keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (value == this || (value != null && value.IsChildOf(this))) return;
				Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
				if (parentT != null) parentT.children.RemoveRef(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = wp; rotation = wr;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				if (go != null) Engine.RefreshHierarchy(go);
			}
		}
		/// <summary>
		/// This is not part of Unity. Unlike the parent setter, it skips the cycle check and the
		/// hierarchy refresh, and keeps local rather than world values.
		/// </summary>
		internal void SetParentRaw(Transform p) { parentT = p; p.children.Add(this); }
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		internal IEnumerable<Transform> AllInHierarchy()
		{
			yield return this;
			foreach (Transform c in children.ToArray()) foreach (Transform d in c.AllInHierarchy()) yield return d;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentT == null ? p : parentT.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRot) * (v - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		/// <summary>
		/// Only the local-space form taking a Vector3 exists here; Unity's Rotate also has
		/// Space.World and axis-angle forms.
		/// </summary>
		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
	}
}

// Stand-in for Unity's engine: the Transform hierarchy with local/world position, rotation and scale.
using System;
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
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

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

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix { get { Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl); return parentT == null ? m : parentT.localToWorldMatrix * m; } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || (p != null && p.IsChildOf(this))) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			if (parentT != null) parentT.children.RemoveRef(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (go != null) Engine.RefreshHierarchy(go);
		}
		internal void SetParentRaw(Transform p) { parentT = p; p.children.Add(this); }
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.parent = null; }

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
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Transform relativeTo) { position += relativeTo == null ? translation : relativeTo.TransformDirection(translation); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp); }
	}
}

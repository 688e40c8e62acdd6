// Stand-in for Unity's engine: Rect, Bounds, Plane and Ray.
using System;

namespace UnityEngine
{
	/// <summary>
	/// x and y have private setters here and xMin, yMin, xMax and yMax are read-only, while Unity's
	/// Rect lets all of them be set.
	/// </summary>
	public struct Rect
	{
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }
		public float x { get; private set; }
		public float y { get; private set; }
		public float width { get; set; }
		public float height { get; set; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		public override bool Equals(object o) { if (!(o is Rect)) return false; Rect r = (Rect)o; return x == r.x && y == r.y && width == r.width && height == r.height; }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		Vector3 c, e;
		public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
		public Vector3 min { get { return c - e; } }
		public Vector3 max { get { return c + e; } }
		public void Encapsulate(Vector3 p) { Vector3 mn = Vector3.Min(min, p), mx = Vector3.Max(max, p); e = (mx - mn) * 0.5f; c = mn + e; }
		public bool Intersects(Bounds o) { Vector3 a = min, b = max, oa = o.min, ob = o.max; return a.x <= ob.x && b.x >= oa.x && a.y <= ob.y && b.y >= oa.y && a.z <= ob.z && b.z >= oa.z; }
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 a = min, b = max;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) { if (o < a[i] || o > b[i]) { distance = 0f; return false; } continue; }
				float t1 = (a[i] - o) / d, t2 = (b[i] - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) { distance = 0f; return false; }
			}
			if (tmax < 0f) { distance = 0f; return false; }
			distance = Math.Max(0f, tmin);
			return true;
		}
		public override string ToString() { return "Center: " + c + ", Extents: " + e; }
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		/// <summary>
		/// origin and direction are read-only in this stub, while Unity's Ray lets both be set and
		/// normalizes direction when it is set.
		/// </summary>
		public Vector3 origin { get; }
		public Vector3 direction { get; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
		public override string ToString() { return "Origin: " + origin + ", Dir: " + direction; }
	}

	public struct Plane
	{
		Vector3 n; float dist;
		public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; dist = -Vector3.Dot(n, inPoint); }
		public bool Raycast(Ray ray, out float enter)
		{
			float vd = Vector3.Dot(ray.direction, n), nd = -Vector3.Dot(ray.origin, n) - dist;
			if (Mathf.Approximately(vd, 0f)) { enter = 0f; return false; }
			enter = nd / vd;
			return enter > 0f;
		}
	}
}

// Stand-in for Unity's engine: Rect, Bounds, Plane and Ray.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		float xv, yv, w, h;
		public Rect(float x, float y, float width, float height) { xv = x; yv = y; w = width; h = height; }
		public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }
		public float x { get { return xv; } set { xv = value; } }
		public float y { get { return yv; } set { yv = value; } }
		public float width { get { return w; } set { w = value; } }
		public float height { get { return h; } set { h = value; } }
		public float xMin { get { return xv; } set { float m = xMax; xv = value; w = m - xv; } }
		public float yMin { get { return yv; } set { float m = yMax; yv = value; h = m - yv; } }
		public float xMax { get { return xv + w; } set { w = value - xv; } }
		public float yMax { get { return yv + h; } set { h = value - yv; } }
		public Vector2 center { get { return new Vector2(xv + w / 2f, yv + h / 2f); } set { xv = value.x - w / 2f; yv = value.y - h / 2f; } }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public static bool operator ==(Rect a, Rect b) { return a.xv == b.xv && a.yv == b.yv && a.w == b.w && a.h == b.h; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return xv.GetHashCode() ^ (w.GetHashCode() << 2) ^ (yv.GetHashCode() >> 2) ^ (h.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", xv, yv, w, h); }
	}

	public struct Bounds
	{
		Vector3 c, e;
		public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
		public Vector3 center { get { return c; } set { c = value; } }
		public Vector3 size { get { return e * 2f; } set { e = value * 0.5f; } }
		public Vector3 extents { get { return e; } set { e = value; } }
		public Vector3 min { get { return c - e; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return c + e; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 mn, Vector3 mx) { e = (mx - mn) * 0.5f; c = mn + e; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z; }
		public bool Intersects(Bounds o) { Vector3 a = min, b = max, oa = o.min, ob = o.max; return a.x <= ob.x && b.x >= oa.x && a.y <= ob.y && b.y >= oa.y && a.z <= ob.z && b.z >= oa.z; }
		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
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
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		public Vector3 GetPoint(float distance) { return o + d * distance; }
		public override string ToString() { return "Origin: " + o + ", Dir: " + d; }
	}

	public struct Plane
	{
		Vector3 n; float dist;
		public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; dist = -Vector3.Dot(n, inPoint); }
		public Vector3 normal { get { return n; } set { n = value; } }
		public float distance { get { return dist; } set { dist = value; } }
		public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(n, p) + dist; }
		public bool Raycast(Ray ray, out float enter)
		{
			float vd = Vector3.Dot(ray.direction, n), nd = -Vector3.Dot(ray.origin, n) - dist;
			if (Mathf.Approximately(vd, 0f)) { enter = 0f; return false; }
			enter = nd / vd;
			return enter > 0f;
		}
	}
}

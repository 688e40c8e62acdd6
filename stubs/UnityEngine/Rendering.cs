// Stand-in for Unity's engine: Camera (simple orthographic screen mapping), Renderer, Material, Shader, textures, fonts (no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public bool orthographic = true;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera[] allCameras { get { return Engine.FindAll(typeof(Camera), false).ConvertAll(o => (Camera)o).FindAll(c => c.enabled).ToArray(); } }

		// Viewport (0..1, z = distance in front) <-> world, through an orthographic box of height 2*orthographicSize.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographicSize * 2f, w = h * aspect;
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * w, (v.y - 0.5f) * h, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			float h = orthographicSize * 2f, w = h * aspect;
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / w + 0.5f, l.y / h + 0.5f, l.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v) { v.z = nearClipPlane; return new Ray(ViewportToWorldPoint(v), transform.forward); }
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[Math.Max(0, width * height)]; }
		public Color GetPixel(int x, int y) { return InRange(x, y) ? pixels[y * width + x] : Color.clear; }
		public void SetPixel(int x, int y, Color c) { if (InRange(x, y)) pixels[y * width + x] = c; }
		public void Apply() { }
		bool InRange(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		public Color color { get { object v; return props.TryGetValue("_Color", out v) ? (Color)v : Color.white; } set { props["_Color"] = value; } }
		public Texture mainTexture { get { object v; return props.TryGetValue("_MainTex", out v) ? (Texture)v : null; } set { props["_MainTex"] = value; } }
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; set; }
		public Texture2D texture { get; set; }
	}
}

// Stand-in for Unity's engine: Camera (simple orthographic screen mapping), Renderer, Material, Shader, textures, fonts (no drawing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>
		/// This is always true and every mapping below is orthographic, whereas a Unity camera can
		/// also be perspective.
		/// </summary>
		public bool isOrthoGraphic { get { return true; } }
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
		public static Camera[] allCameras { get { return Engine.FindAll(typeof(Camera)).ConvertAll(o => (Camera)o).FindAll(c => c.enabled).ToArray(); } }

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
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v) { v.z = nearClipPlane; return new Ray(ViewportToWorldPoint(v), transform.forward); }
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Find returns a new Shader with the given name on every call, even for a name no shader
		/// has; Unity returns null for an unknown shader.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// SetPixel and Apply do nothing here, so no pixel data is kept, unlike Unity's Texture2D.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { }
		public void Apply() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		readonly Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
		public int renderQueue { get; set; } = -1;
		public Color color { get { object v; return props.TryGetValue("_Color", out v) ? (Color)v : Color.white; } set { props["_Color"] = value; } }
		public Texture mainTexture { get { object v; return props.TryGetValue("_MainTex", out v) ? (Texture)v : null; } set { props["_MainTex"] = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		/// <summary>
		/// The getter returns the shared material itself, so a change reaches every renderer that
		/// uses it; Unity's material getter makes a copy for this renderer on first access.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}
	public class MeshRenderer : Renderer { }

	public enum FontStyle { Normal }
	public class Font : Object { }
}

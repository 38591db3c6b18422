// Stand-in of Unity's rendering objects (textures, materials, shaders, renderers, cameras, text meshes): they keep what is set on them; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

		/// <summary>
		/// This is always true here, where Unity reports whether the graphics hardware can run the
		/// shader.
		/// </summary>
		public bool isSupported { get { return true; } }

		// No shader files here: every name is found, one Shader per name.
		public static Shader Find(string name)
		{
			Shader s;
			if (!known.TryGetValue(name, out s)) { s = new Shader(); s.name = name; known[name] = s; }
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		// A colour never set reads white, the default of the shaders' colour properties.
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material(Shader.Find("Diffuse")) };
		// As Unity, a renderer's materials are copied for it on first use; a cloned renderer makes its own copies
		// (kept outside the fields, which a clone copies).
		static readonly ConditionalWeakTable<Renderer, object> instanced = new ConditionalWeakTable<Renderer, object>();

		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		void Instance()
		{
			object done;
			if (instanced.TryGetValue(this, out done)) return;
			Material[] own = new Material[mats.Length];
			for (int i = 0; i < mats.Length; i++)
			{
				if (mats[i] == null) continue;
				own[i] = new Material(mats[i]);
				own[i].name = mats[i].name + " (Instance)";
			}
			mats = own;
			instanced.Add(this, null);
		}

		public Material material
		{
			get { Instance(); return mats.Length > 0 ? mats[0] : null; }
			set { Instance(); if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])mats.Clone(); }
			set { Instance(); mats = (Material[])value.Clone(); }
		}

		/// <summary>
		/// Here the box is centred on the transform's position and sized by its lossy scale, as for
		/// an unrotated unit cube; Unity takes the world-space bounds of the renderer's mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public float characterSize { get; set; } = 1f;
		public Font font { get; set; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		float setAspect = -1f;

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy) return c;
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		// Only set while a camera renders; nothing renders here.
		public static Camera current { get { return null; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public float aspect
		{
			get { if (setAspect > 0f) return setAspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
			set { setAspect = value; }
		}

		// Half the view's height at distance z in front of the camera.
		float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(l.z);
			Rect p = pixelRect;
			return new Vector3(p.x + (l.x / (h * aspect) + 1f) * 0.5f * p.width, p.y + (l.y / h + 1f) * 0.5f * p.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float h = HalfHeight(position.z);
			float nx = (position.x - p.x) / p.width * 2f - 1f, ny = (position.y - p.y) / p.height * 2f - 1f;
			return transform.position + transform.rotation * new Vector3(nx * h * aspect, ny * h, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(start, orthographic ? transform.forward : start - transform.position);
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// This does nothing here, where Unity draws source into dest through mat.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
}

// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13 }
	public enum RenderTextureFormat
	{
		ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9,
		ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16
	}

	/// <summary>Keeps its settings and does the projection math; renders nothing. Looks along its +Z; viewport (0,0) is bottom-left.</summary>
	public sealed class Camera : Behaviour
	{
		float? m_aspect;
		Matrix4x4? m_projection, m_worldToCamera;

		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		/// <summary>Width over height of the pixel rect unless set.</summary>
		public float aspect
		{
			get { return m_aspect ?? (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
			set { m_aspect = value; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_projection.HasValue) return m_projection.Value;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
			set { m_projection = value; }
		}
		/// <summary>World to camera space (OpenGL style: the camera looks down -Z in camera space).</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				if (m_worldToCamera.HasValue) return m_worldToCamera.Value;
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
			set { m_worldToCamera = value; }
		}

		internal static Camera s_current;
		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { foreach (Camera c in Object.Live<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c; return null; }
		}
		/// <summary>The camera being rendered: none, since nothing renders.</summary>
		public static Camera current { get { return s_current; } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (Camera c in Object.Live<Camera>()) if (c.isActiveAndEnabled) l.Add(c);
				l.Sort((a, b) => a.depth.CompareTo(b.depth));
				return l.ToArray();
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Matrix4x4 view = worldToCameraMatrix;
			Vector3 cam = view.MultiplyPoint(position);
			Vector4 clip = projectionMatrix * new Vector4(cam.x, cam.y, cam.z, 1f);
			float w = clip.w != 0f ? clip.w : 1f;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -cam.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}
		/// <summary>The point at viewport (x, y) lying position.z in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 a, b;
			ViewportLine(position, out a, out b);
			Matrix4x4 view = worldToCameraMatrix;
			float da = -view.MultiplyPoint(a).z, db = -view.MultiplyPoint(b).z;
			return db != da ? a + (b - a) * ((position.z - da) / (db - da)) : a;
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		/// <summary>A ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 a, b;
			ViewportLine(position, out a, out b);
			return new Ray(a, b - a);
		}

		// The world points of a viewport point on the near and far planes.
		void ViewportLine(Vector3 v, out Vector3 nearPoint, out Vector3 farPoint)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			float x = v.x * 2f - 1f, y = v.y * 2f - 1f;
			nearPoint = inv.MultiplyPoint(new Vector3(x, y, -1f));
			farPoint = inv.MultiplyPoint(new Vector3(x, y, 1f));
		}

		public void Render() { }
		/// <summary>
		/// Returns true and leaves the cubemap untouched, while Unity renders the scene into the
		/// chosen faces.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap, int faceMask) { return true; }
		public void SetReplacementShader(Shader shader, string replacementTag) { }
		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
		internal override void Internal_AfterClone(Component source) { layerCullDistances = (float[])((Camera)source).layerCullDistances.Clone(); }
	}

	/// <summary>Shader property names and ids (one shared table), and global shader values and keywords.</summary>
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		static readonly List<string> s_names = new List<string>();
		static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();
		static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();
		static readonly HashSet<string> s_keywords = new HashSet<string>();

		internal Shader() { }
		/// <summary>
		/// Always true in this stub, while Unity gives false for a shader the graphics hardware
		/// cannot run.
		/// </summary>
		public bool isSupported { get { return true; } }
		public int renderQueue { get; internal set; } = 2000;

		/// <summary>The shader of that name (the same instance for the same name).</summary>
		public static Shader Find(string name)
		{
			// A name with no matching shader still gets a new shader here, while Unity's
			// Shader.Find returns null in that case.
			if (name == null) return null;
			Shader s;
			if (s_found.TryGetValue(name, out s) && s) return s;
			s = new Shader();
			s.name = name;
			s.hideFlags = HideFlags.DontSave;
			s_found[name] = s;
			return s;
		}
		public static int PropertyToID(string name)
		{
			int id;
			if (!s_ids.TryGetValue(name, out id)) { id = s_names.Count; s_names.Add(name); s_ids[name] = id; }
			return id;
		}
		internal static string Internal_NameOf(int id) { return id >= 0 && id < s_names.Count ? s_names[id] : null; }

		public static void SetGlobalFloat(string propertyName, float value) { s_globals[PropertyToID(propertyName)] = value; }
		public static void SetGlobalTexture(string propertyName, Texture tex) { s_globals[PropertyToID(propertyName)] = tex; }
		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { s_globals[PropertyToID(propertyName)] = mat; }
		public static float GetGlobalFloat(string propertyName) { object v; return s_globals.TryGetValue(PropertyToID(propertyName), out v) && v is float ? (float)v : 0f; }

		public static void EnableKeyword(string keyword) { s_keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }

		internal static void Internal_Reset() { s_globals.Clear(); s_keywords.Clear(); s_found.Clear(); }
	}

	/// <summary>Property values by id (names map to ids through Shader.PropertyToID), so a value set by name reads back by id.
	/// A texture property's tiling and offset are its "_ST" vector (x, y tiling; z, w offset), as shaders read them.</summary>
	public class Material : Object
	{
		Dictionary<int, object> m_values = new Dictionary<int, object>();
		int m_renderQueue = -1;
		static readonly int s_color = Shader.PropertyToID("_Color"), s_mainTex = Shader.PropertyToID("_MainTex");

		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			CopyPropertiesFromMaterial(source);
			shader = source.shader; m_renderQueue = source.m_renderQueue; shaderKeywords = (string[])source.shaderKeywords.Clone();
		}

		public Shader shader { get; set; }
		public string[] shaderKeywords { get; set; } = new string[0];
		public int renderQueue { get { return m_renderQueue >= 0 ? m_renderQueue : shader != null ? shader.renderQueue : 2000; } set { m_renderQueue = value; } }
		public Color color { get { return GetColor(s_color); } set { SetColor(s_color, value); } }
		public Texture mainTexture { get { return GetTexture(s_mainTex); } set { SetTexture(s_mainTex, value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { SetColor(Shader.PropertyToID(propertyName), color); }
		public void SetColor(int nameID, Color color) { m_values[nameID] = color; }
		public Color GetColor(string propertyName) { return GetColor(Shader.PropertyToID(propertyName)); }
		/// <summary>An unset _Color reads white (the usual shader default); any other unset colour reads clear.</summary>
		public Color GetColor(int nameID)
		{
			object v;
			if (!m_values.TryGetValue(nameID, out v)) return nameID == s_color ? Color.white : Color.clear;
			return v is Color ? (Color)v : v is Vector4 ? (Color)(Vector4)v : Color.clear;
		}
		public void SetVector(string propertyName, Vector4 vector) { SetVector(Shader.PropertyToID(propertyName), vector); }
		public void SetVector(int nameID, Vector4 vector) { m_values[nameID] = vector; }
		public Vector4 GetVector(string propertyName) { return GetVector(Shader.PropertyToID(propertyName)); }
		/// <summary>An unset "_ST" vector of a texture property reads tiling 1, offset 0.</summary>
		public Vector4 GetVector(int nameID) { return !m_values.ContainsKey(nameID) && IsTilingOffset(nameID) ? new Vector4(1f, 1f, 0f, 0f) : (Vector4)GetColor(nameID); }
		public void SetFloat(string propertyName, float value) { SetFloat(Shader.PropertyToID(propertyName), value); }
		public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
		public float GetFloat(string propertyName) { return GetFloat(Shader.PropertyToID(propertyName)); }
		public float GetFloat(int nameID) { object v; return m_values.TryGetValue(nameID, out v) && v is float ? (float)v : 0f; }
		public void SetTexture(string propertyName, Texture texture) { SetTexture(Shader.PropertyToID(propertyName), texture); }
		public void SetTexture(int nameID, Texture texture) { m_values[nameID] = texture; }
		public Texture GetTexture(string propertyName) { return GetTexture(Shader.PropertyToID(propertyName)); }
		public Texture GetTexture(int nameID) { object v; return m_values.TryGetValue(nameID, out v) ? v as Texture : null; }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { SetMatrix(Shader.PropertyToID(propertyName), matrix); }
		public void SetMatrix(int nameID, Matrix4x4 matrix) { m_values[nameID] = matrix; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { int id = Shader.PropertyToID(propertyName + "_ST"); Vector4 st = GetVector(id); m_values[id] = new Vector4(st.x, st.y, offset.x, offset.y); }
		public Vector2 GetTextureOffset(string propertyName) { Vector4 st = GetVector(propertyName + "_ST"); return new Vector2(st.z, st.w); }
		public void SetTextureScale(string propertyName, Vector2 scale) { int id = Shader.PropertyToID(propertyName + "_ST"); Vector4 st = GetVector(id); m_values[id] = new Vector4(scale.x, scale.y, st.z, st.w); }
		public Vector2 GetTextureScale(string propertyName) { Vector4 st = GetVector(propertyName + "_ST"); return new Vector2(st.x, st.y); }
		bool IsTilingOffset(int nameID)
		{
			string name = Shader.Internal_NameOf(nameID);
			return name != null && name.EndsWith("_ST") && HasProperty(name.Substring(0, name.Length - 3));
		}

		/// <summary>True once a value was set, always for _Color and _MainTex, and for the "_ST" vector of a texture property.</summary>
		public bool HasProperty(string propertyName) { return HasProperty(Shader.PropertyToID(propertyName)); }
		/// <summary>
		/// _Color and _MainTex count as present whatever the shader is, while Unity answers from
		/// the properties the material's shader declares.
		/// </summary>
		public bool HasProperty(int nameID) { return nameID == s_color || nameID == s_mainTex || m_values.ContainsKey(nameID) || IsTilingOffset(nameID); }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_values = new Dictionary<int, object>(mat.m_values);
		}
	}

	public sealed class MaterialPropertyBlock
	{
		Dictionary<int, object> m_values = new Dictionary<int, object>();
		public void AddVector(int nameID, Vector4 value) { m_values[nameID] = value; }
		public void Clear() { m_values.Clear(); }
	}

	/// <summary>Holds its materials: .material/.materials give this renderer's own copies (made on first use), as in Unity.</summary>
	public class Renderer : Component
	{
		bool m_enabled = true;
		Material[] m_materials = new Material[0];
		bool[] m_owned = new bool[0];

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		/// <summary>
		/// Depends only on the enabled flag and active state here, while Unity makes it true only
		/// when some camera actually renders the renderer.
		/// </summary>
		public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { if (m_materials.Length == 0) { m_materials = new Material[1]; m_owned = new bool[1]; } m_materials[0] = value; m_owned[0] = false; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; m_owned = new bool[m_materials.Length]; }
		}
		public Material material
		{
			get { if (m_materials.Length == 0) { m_materials = new Material[1]; m_owned = new bool[1]; } return Own(0); }
			set { if (m_materials.Length == 0) { m_materials = new Material[1]; m_owned = new bool[1]; } m_materials[0] = value; m_owned[0] = true; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < m_materials.Length; i++) Own(i); return (Material[])m_materials.Clone(); }
			set { sharedMaterials = value; for (int i = 0; i < m_owned.Length; i++) m_owned[i] = true; }
		}

		Material Own(int i)
		{
			if (!m_owned[i])
			{
				Material src = m_materials[i];
				Material m = src != null ? new Material(src) : new Material(Shader.Find("Diffuse"));
				m.name = (src != null ? src.name : "Default-Diffuse") + " (Instance)";
				m_materials[i] = m; m_owned[i] = true;
			}
			return m_materials[i];
		}

		/// <summary>
		/// The block is ignored here, while Unity applies its values when drawing this renderer.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }

		/// <summary>The world box: the local bounds (mesh, else a unit box) through the transform.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (Internal_WorldBounds(out local)) return local;
				local = Internal_LocalBounds();
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 mn = local.min, mx = local.max;
				Bounds b = new Bounds(m.MultiplyPoint3x4(mn), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
				return b;
			}
		}
		internal virtual bool Internal_WorldBounds(out Bounds b) { b = new Bounds(); return false; }
		internal virtual Bounds Internal_LocalBounds()
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			Mesh mesh = mf != null ? mf.sharedMesh : null;
			return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
		}

		internal override void Internal_AfterClone(Component source)
		{
			m_materials = (Material[])m_materials.Clone();
			m_owned = new bool[m_materials.Length];
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class SkinnedMeshRenderer : Renderer
	{
		Transform[] m_bones = new Transform[0];
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get { return (Transform[])m_bones.Clone(); } set { m_bones = value != null ? (Transform[])value.Clone() : new Transform[0]; } }
		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
		internal override Bounds Internal_LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one); }
		internal override void Internal_AfterClone(Component source) { base.Internal_AfterClone(source); m_bones = (Transform[])m_bones.Clone(); }
	}

	/// <summary>Keeps its positions (2 at the start, as in Unity), widths and colours.</summary>
	public sealed class LineRenderer : Renderer
	{
		List<Vector3> m_positions = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };
		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public void SetVertexCount(int count)
		{
			count = Math.Max(0, count);
			while (m_positions.Count > count) m_positions.RemoveAt(m_positions.Count - 1);
			while (m_positions.Count < count) m_positions.Add(Vector3.zero);
		}
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_positions.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			m_positions[index] = position;
		}
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

		internal override bool Internal_WorldBounds(out Bounds b)
		{
			b = new Bounds();
			if (!useWorldSpace || m_positions.Count == 0) return false;
			b = new Bounds(m_positions[0], Vector3.zero);
			foreach (Vector3 p in m_positions) b.Encapsulate(p);
			return true;
		}
		internal override Bounds Internal_LocalBounds()
		{
			if (m_positions.Count == 0) return base.Internal_LocalBounds();
			Bounds b = new Bounds(m_positions[0], Vector3.zero);
			foreach (Vector3 p in m_positions) b.Encapsulate(p);
			return b;
		}
		internal override void Internal_AfterClone(Component source) { base.Internal_AfterClone(source); m_positions = new List<Vector3>(m_positions); }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public sealed class ParticleRenderer : Renderer
	{
	}

	/// <summary>Holds its settings; nothing is emitted or simulated.</summary>
	public class ParticleEmitter : Component
	{
		bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool emit { get; set; } = true;
	}

	public sealed class ParticleAnimator : Component
	{
		public Vector3 force { get; set; }
		public Color[] colorAnimation { get; set; } = { Color.white, Color.white, Color.white, Color.white, Color.white };
		internal override void Internal_AfterClone(Component source) { colorAnimation = (Color[])colorAnimation.Clone(); }
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
		public LightRenderMode renderMode { get; set; }
		public Texture cookie { get; set; }
	}

	public sealed class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		/// <summary>The font's material (white), which texts and text meshes using the font are given.</summary>
		public Material material { get; set; } = new Material((Shader)null) { name = "Font Material" };
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
	}

	/// <summary>Vertex data; the arrays are copied in and out, as in Unity.</summary>
	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];
		public Mesh() { }
		internal Mesh Internal_Copy()
		{
			Mesh m = new Mesh();
			m.name = name; m.bounds = bounds; m.m_vertices = m_vertices;
			m.m_uv = m_uv; m.m_colors = m_colors; m.m_triangles = m_triangles;
			return m;
		}

		static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }
		public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
		public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
		public Color32[] colors32
		{
			get { return Array.ConvertAll(m_colors, c => (Color32)c); }
			set { m_colors = value != null ? Array.ConvertAll(value, c => (Color)c) : new Color[0]; }
		}
		/// <summary>Setting the triangles recomputes the bounds, as in Unity.</summary>
		public int[] triangles
		{
			get { return Copy(m_triangles); }
			set { m_triangles = Copy(value); RecalculateBounds(); }
		}
		public int vertexCount { get { return m_vertices.Length; } }
		public Bounds bounds { get; set; }

		public void Clear() { Clear(true); }
		/// <summary>
		/// keepVertexLayout is ignored and everything is cleared either way, while Unity uses it to
		/// decide whether the vertex layout survives.
		/// </summary>
		public void Clear(bool keepVertexLayout)
		{
			m_vertices = new Vector3[0]; m_uv = new Vector2[0];
			m_colors = new Color[0]; m_triangles = new int[0]; bounds = new Bounds();
		}
		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			foreach (Vector3 v in m_vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;
		bool m_owned;
		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; m_owned = false; } }
		/// <summary>This filter's own copy of the shared mesh (made on first use), as in Unity.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null) { m_mesh = new Mesh(); m_owned = true; }
				else if (!m_owned) { Mesh m = m_mesh.Internal_Copy(); m.name = m_mesh.name + " Instance"; m_mesh = m; m_owned = true; }
				return m_mesh;
			}
			set { m_mesh = value; m_owned = true; }
		}
		internal override void Internal_AfterClone(Component source) { m_owned = false; }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		/// <summary>
		/// Gives the object's instance id, while Unity returns the graphics API's handle for the
		/// texture.
		/// </summary>
		public int GetNativeTextureID() { return GetInstanceID(); }
	}

	/// <summary>A real pixel array (row 0 at the bottom, as in Unity).</summary>
	public sealed class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			m_width = width; m_height = height; this.format = format;
			mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
			m_pixels = new Color[Math.Max(0, width * height)];
			Color blank = new Color(0f, 0f, 0f, HasAlpha ? 0f : 1f);
			for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = blank;
		}
		public TextureFormat format { get; private set; }
		public int mipmapCount { get; private set; }
		bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1; } }
		Color Store(Color c) { if (!HasAlpha) c.a = 1f; return c; }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % m_width) + m_width) % m_width; y = ((y % m_height) + m_height) % m_height; }
			else { x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1); }
			return y * m_width + x;
		}
		public Color GetPixel(int x, int y) { return m_pixels.Length == 0 ? Color.clear : m_pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = Store(color); }
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { SetPixels(0, 0, m_width, m_height, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>Nothing is rendered, so the pixels read from the screen or render target are opaque black.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
		}

		/// <summary>A real PNG of the pixels (8-bit RGBA, rows top to bottom).</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = m_height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_width; x++)
				{
					Color32 c = m_pixels[y * m_width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, m_width); BigEndian(ihdr, 4, m_height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8); s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte b in data) crc = Crc(crc, b);
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
			s.Write(tail, 0, 4);
		}
		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}

	public sealed class Cubemap : Texture
	{
	}

	/// <summary>A colour or depth buffer of a render texture.</summary>
	public struct RenderBuffer
	{
		internal RenderTexture m_texture;
		internal bool m_depth;
		internal RenderBuffer(RenderTexture texture, bool depth) { m_texture = texture; m_depth = depth; }
	}

	public sealed class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_temporaryFree = new List<RenderTexture>();
		bool m_created;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_width = width; m_height = height; this.depth = depth; this.format = format;
		}
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool isPowerOfTwo { get; set; }
		public bool isCubemap { get; set; }
		public bool isVolume { get; set; }
		public int volumeDepth { get; set; }
		public bool useMipMap { get; set; }
		public bool sRGB { get { return false; } }
		public bool enableRandomWrite { get; set; }
		public RenderBuffer colorBuffer { get { return new RenderBuffer(this, false); } }
		public RenderBuffer depthBuffer { get { return new RenderBuffer(this, true); } }
		public static RenderTexture active { get; set; }

		public bool Create() { m_created = true; return true; }
		public bool IsCreated() { return m_created; }
		public void DiscardContents() { }
		public void SetGlobalShaderProperty(string propertyName) { Shader.SetGlobalTexture(propertyName, this); }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
		/// <summary>A released temporary of the same size and format when there is one, else a new one.</summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			for (int i = 0; i < s_temporaryFree.Count; i++)
			{
				RenderTexture t = s_temporaryFree[i];
				if (t && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format) { s_temporaryFree.RemoveAt(i); return t; }
			}
			RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
			rt.name = "TempBuffer";
			rt.Create();
			return rt;
		}
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !s_temporaryFree.Contains(temp)) s_temporaryFree.Add(temp); }
	}

	/// <summary>Immediate-mode drawing: does nothing.</summary>
	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void LoadPixelMatrix() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	/// <summary>Draws nothing.</summary>
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
	}
}

// Stand-in for the Unity engine: renderers, materials, shaders, textures, sprites, meshes and TextMesh (state kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>Every shader is found: a blank one named so.</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	/// <summary>Named colours, textures and texture offsets of a material, kept as set.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		public Shader shader;
		internal Renderer owner;

		/// <summary>A blank material (the form Resources.Load gives art).</summary>
		public Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
			if (shader != null)
			{
				name = shader.name;
			}
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetFloat(string name, float value) { }
		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		public Color GetColor(string name) { Color v; return m_Colors.TryGetValue(name, out v) ? v : Color.white; }
		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { Texture v; return m_Textures.TryGetValue(name, out v) ? v : null; }
		public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return m_Offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}

	public class Texture2D : Texture
	{
		private Color32[] m_Pixels;

		/// <summary>A blank 64x64 texture (the form Resources.Load gives art).</summary>
		public Texture2D() { }

		/// <summary>The pixels, blank unless set.</summary>
		public Color32[] GetPixels32()
		{
			if (m_Pixels == null || m_Pixels.Length != width * height)
			{
				m_Pixels = new Color32[width * height];
			}
			return (Color32[])m_Pixels.Clone();
		}
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object { }

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	/// <summary>Vertices and UVs as set; reads return copies, as in the engine.</summary>
	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector2[] m_UV = new Vector2[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;

		/// <summary>The mesh; a blank one when none is set.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		/// <summary>This renderer's own copy of its material (a blank one when none is set), made on first use.</summary>
		public Material material
		{
			get
			{
				if (m_Material == null || m_Material.owner != this)
				{
					m_Material = m_Material != null ? new Material(m_Material) : new Material();
					m_Material.owner = this;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] private Mesh m_Mesh;

		/// <summary>The mesh; a blank one when none is set.</summary>
		public Mesh sharedMesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		[SerializeField] private string m_Text = string.Empty;

		public string text { get { return m_Text; } set { m_Text = value; } }
	}
}

// Stands in for Unity's rendering types: Renderer, SpriteRenderer, MeshRenderer, TextMesh, Sprite, Texture, Texture2D, Material, Shader, ParticleSystem. State only, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
		RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center, Right }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum SpriteDrawMode { Simple, Sliced, Tiled }

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Always gives a new shader, even for a name that does not exist, unlike Unity, which
			// returns null when no shader of that name is found.
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			if (source == null) return;
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, object> kv in source.m_props) m_props[kv.Key] = kv.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string key, T fallback)
		{
			object v;
			return m_props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
		}

		public void SetColor(string name, Color value) { m_props[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { m_props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { m_props[name] = value; }
		public int GetInt(string name) { return Get(name, 0); }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
	}

	public class Texture : Object
	{
		internal int m_width = 4;
		internal int m_height = 4;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.RGBA32;
		public bool mipChain;

		public Texture2D() { }
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { m_width = width; m_height = height; format = textureFormat; this.mipChain = mipChain; }

		/// <summary>Reads the size of PNG or JPEG data; pixels are not kept. False when the data is neither.</summary>
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h;
			if (!ImageSize(data, out w, out h))
			{
				// Unity shows an 8x8 error texture for data it cannot read.
				m_width = 8;
				m_height = 8;
				return false;
			}
			m_width = w;
			m_height = h;
			return true;
		}

		/// <summary>
		/// The Apply overloads do nothing here, while Unity uploads changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		/// <summary>
		/// Always empty here, unlike Unity, which returns the texture encoded as PNG bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			// PNG: signature, then the IHDR chunk with big-endian width and height.
			if (d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			// JPEG: walk the segments to a start-of-frame marker.
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// depth is ignored in this stub; Unity uses it for the bits of the depth buffer.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; }
	}

	public sealed class Sprite : Object
	{
		Texture2D m_texture;
		Rect m_rect = new Rect(0f, 0f, 100f, 100f);
		Vector2 m_pivot = new Vector2(50f, 50f);
		float m_ppu = 100f;

		public Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.m_texture = texture;
			s.m_rect = rect;
			s.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.m_ppu = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
			s.name = texture != null ? texture.name : "";
			return s;
		}

		/// <summary>
		/// extrude is ignored here; Unity uses it to widen the generated sprite mesh.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }

		public Texture2D texture
		{
			get
			{
				if (m_texture == null)
				{
					m_texture = new Texture2D((int)m_rect.width, (int)m_rect.height);
					m_texture.name = name;
				}
				return m_texture;
			}
		}

		public Rect rect { get { return m_rect; } }
		/// <summary>Pivot in pixels from the bottom left of the rect.</summary>
		public Vector2 pivot { get { return m_pivot; } }
		public float pixelsPerUnit { get { return m_ppu; } }

		/// <summary>Local bounds in world units, around the pivot.</summary>
		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(m_rect.width / m_ppu, m_rect.height / m_ppu);
				Vector2 center = new Vector2((m_rect.width / 2f - m_pivot.x) / m_ppu, (m_rect.height / 2f - m_pivot.y) / m_ppu);
				return new Bounds(center, size);
			}
		}
	}

	public class Renderer : Component
	{
		internal bool m_rendererEnabled = true;
		Material[] m_materials;

		public bool enabled { get { return m_rendererEnabled; } set { m_rendererEnabled = value; } }
		public int sortingOrder;
		/// <summary>
		/// sortingLayerID and sortingLayerName are independent here, while Unity keeps them in
		/// sync.
		/// </summary>
		public int sortingLayerID;
		string m_sortingLayerName = "Default";

		public string sortingLayerName
		{
			get { return m_sortingLayerName; }
			set { m_sortingLayerName = value ?? "Default"; }
		}

		public Material material
		{
			get
			{
				if (m_materials == null || m_materials.Length == 0) m_materials = new Material[] { new Material() };
				return m_materials[0];
			}
			set
			{
				if (m_materials == null || m_materials.Length == 0) m_materials = new Material[1];
				m_materials[0] = value;
			}
		}

		/// <summary>
		/// Gives the very same object as material, unlike Unity, where material makes a
		/// per-renderer copy of the shared material on first access.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }

		/// <summary>Size of what the renderer shows, in local units; a unit square by default.</summary>
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }

		/// <summary>World bounds: the local bounds carried through the transform.</summary>
		public Bounds bounds { get { return WorldBounds(transform, LocalBounds); } }

		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			Vector3 mn = local.min, mx = local.max;
			Bounds b = new Bounds(t.TransformPoint(mn), Vector3.zero);
			b.Encapsulate(t.TransformPoint(new Vector3(mx.x, mn.y, mn.z)));
			b.Encapsulate(t.TransformPoint(new Vector3(mn.x, mx.y, mn.z)));
			b.Encapsulate(t.TransformPoint(new Vector3(mx.x, mx.y, mn.z)));
			b.Encapsulate(t.TransformPoint(new Vector3(mn.x, mn.y, mx.z)));
			b.Encapsulate(t.TransformPoint(mx));
			return b;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public SpriteDrawMode drawMode = SpriteDrawMode.Simple;
		Vector2 m_size = Vector2.one;
		bool m_sizeSet;

		public Vector2 size
		{
			get { return m_sizeSet || sprite == null ? m_size : (Vector2)sprite.bounds.size; }
			set { m_size = value; m_sizeSet = true; }
		}

		internal override Bounds LocalBounds
		{
			get
			{
				if (sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = sprite.bounds;
				if (drawMode != SpriteDrawMode.Simple && m_sizeSet) b.size = new Vector3(m_size.x, m_size.y, 0f);
				return b;
			}
		}
	}

	/// <summary>
	/// Has no mesh, so its bounds are always Renderer's unit square; Unity takes them from the mesh
	/// being drawn.
	/// </summary>
	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float lineSpacing = 1f;
		public FontStyle fontStyle;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public Font font;
	}

	public class Font : Object
	{
		public int fontSize;
		public bool dynamic = true;
		public Material material;

		public Font() { }
		public Font(string name) { this.name = name; }
	}
}

// Stand-in for UnityEngine's asset types (Texture, Texture2D, Sprite, AudioClip, Material, Font, AssetBundle ...):
// plain blank objects that keep the values set on them.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] _image;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		/// <summary>Takes the size from a PNG or JPEG header when it can; the pixels are not decoded.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			_image = data;
			if (data.Length > 24 && data[0] == 0x89 && data[1] == (byte)'P')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return true;
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>
		/// Always clear, and SetPixel below keeps nothing, since no pixels are stored. Unity reads
		/// and writes the texture's pixels.
		/// </summary>
		public Color GetPixel(int x, int y) => Color.clear;

		public void SetPixel(int x, int y, Color color)
		{
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			return true;
		}

		/// <summary>
		/// Gives back the bytes last passed to LoadImage unchanged, whatever their format, or else
		/// a blank PNG. Unity encodes the current pixels, and its EncodeToJPG gives JPEG data, not
		/// PNG.
		/// </summary>
		public byte[] EncodeToPNG() => _image ?? BlankPng(width, height);

		public byte[] EncodeToJPG() => _image ?? BlankPng(width, height);

		public byte[] EncodeToJPG(int quality) => EncodeToJPG();

		/// <summary>A valid blank (transparent) PNG of the texture's size.</summary>
		static byte[] BlankPng(int w, int h)
		{
			w = Math.Max(1, w);
			h = Math.Max(1, h);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, w);
			WriteInt(header, 4, h);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteInt(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = new byte[4];
			WriteInt(c, 0, (int)~crc);
			s.Write(c, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
		public static RenderTexture active { get; set; }

		public bool Create() => true;

		public void Release()
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always 0. Unity gives the clip's length in seconds.
		/// </summary>
		public float length => 0f;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader. Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Color color { get; set; } = Color.white;

		public void SetColor(string propertyName, Color value)
		{
			// Only _Color is kept here, and only _MainTex in SetTexture. Unity stores a value for
			// any property name.
			if (propertyName == "_Color") color = value;
		}

		public void SetTexture(string propertyName, Texture value)
		{
			if (propertyName == "_MainTex") mainTexture = value;
		}
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects)
		{
		}

		public T LoadAsset<T>(string name) where T : Object => (T)Placeholders.Asset(typeof(T), name);

		public Object LoadAsset(string name) => GameObject.CreatePlaceholder(name);

		public Object mainAsset => GameObject.CreatePlaceholder(name ?? "mainAsset");
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}
}

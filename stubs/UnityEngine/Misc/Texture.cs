// Stands in for UnityEngine.Texture, Texture2D, RenderTexture and Sprite. Nothing is on a GPU:
// each texture keeps a plain Color buffer (row 0 at the bottom, as in Unity). A RenderTexture's
// pixels change only through GL.Clear (a camera renders nothing); Texture2D.ReadPixels copies from
// RenderTexture.active; EncodeToPNG writes a real PNG of the buffer.
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Texture : Object
	{
		private int m_Width;
		private int m_Height;
		private TextureDimension m_Dimension = TextureDimension.Tex2D;
		private FilterMode m_FilterMode = FilterMode.Bilinear;
		private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
		private int m_AnisoLevel = 1;

		protected internal Texture()
		{
		}

		public virtual int width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public virtual int height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		public virtual TextureDimension dimension
		{
			get { return m_Dimension; }
			set { m_Dimension = value; }
		}

		public FilterMode filterMode
		{
			get { return m_FilterMode; }
			set { m_FilterMode = value; }
		}

		public TextureWrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		public int anisoLevel
		{
			get { return m_AnisoLevel; }
			set { m_AnisoLevel = value; }
		}
	}

	public sealed class Texture2D : Texture
	{
		private readonly TextureFormat m_Format;
		private Color[] m_Pixels;

		// A blank placeholder, as missing art is.
		internal Texture2D() : this(1, 1, TextureFormat.RGBA32, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			base.width = width;
			base.height = height;
			m_Format = textureFormat;
			m_Pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
		{
		}

		public TextureFormat format
		{
			get { return m_Format; }
		}

		// Copies the source rectangle of the active RenderTexture to (destX, destY); pixels outside
		// either texture are skipped. With no active RenderTexture (the screen) nothing is copied.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			if (from == null)
			{
				return;
			}
			int sx = (int)source.x;
			int sy = (int)source.y;
			int w = (int)source.width;
			int h = (int)source.height;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int tx = destX + x;
					int ty = destY + y;
					if (tx < 0 || ty < 0 || tx >= width || ty >= height)
					{
						continue;
					}
					m_Pixels[ty * width + tx] = from.GetPixel(sx + x, sy + y);
				}
			}
		}

		// Would upload to the GPU; the buffer is already current.
		public void Apply()
		{
		}

		// An 8-bit PNG of the buffer: RGB for RGB24, RGBA otherwise; the top row first.
		public byte[] EncodeToPNG()
		{
			bool alpha = m_Format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = m_Pixels[y * width + x];
					raw.WriteByte(ToByte(c.r));
					raw.WriteByte(ToByte(c.g));
					raw.WriteByte(ToByte(c.b));
					if (channels == 4)
					{
						raw.WriteByte(ToByte(c.a));
					}
				}
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)width);
			WriteBigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte ToByte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream output, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			WriteBigEndian(chunk, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
			{
				chunk[4 + i] = (byte)type[i];
			}
			Array.Copy(data, 0, chunk, 8, data.Length);
			WriteBigEndian(chunk, 8 + data.Length, PngCrc(chunk, 4, data.Length + 4));
			output.Write(chunk, 0, chunk.Length);
		}

		// The CRC-32 that PNG chunks carry (polynomial 0xEDB88320).
		private static uint PngCrc(byte[] bytes, int offset, int count)
		{
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= bytes[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
				}
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}

	public class RenderTexture : Texture
	{
		private static RenderTexture s_Active;

		private Color[] m_Pixels;
		private int m_AntiAliasing = 1;
		private bool m_UseMipMap;
		private bool m_AutoGenerateMips = true;

		// A blank placeholder, as missing art is.
		internal RenderTexture() : this(1, 1, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			base.width = width;
			base.height = height;
		}

		// The target that GL.Clear and Texture2D.ReadPixels work on; null is the screen.
		public static RenderTexture active
		{
			get { return s_Active; }
			set { s_Active = value; }
		}

		public int antiAliasing
		{
			get { return m_AntiAliasing; }
			set { m_AntiAliasing = value; }
		}

		public bool useMipMap
		{
			get { return m_UseMipMap; }
			set { m_UseMipMap = value; }
		}

		public bool autoGenerateMips
		{
			get { return m_AutoGenerateMips; }
			set { m_AutoGenerateMips = value; }
		}

		// The contents become undefined: here they are dropped (transparent black).
		public void DiscardContents()
		{
			m_Pixels = null;
		}

		// Frees the pixels; the texture can be used again.
		public void Release()
		{
			m_Pixels = null;
		}

		internal void Fill(Color color)
		{
			m_Pixels = new Color[width * height];
			Array.Fill(m_Pixels, color);
		}

		internal Color GetPixel(int x, int y)
		{
			if (m_Pixels == null || x < 0 || y < 0 || x >= width || y >= height)
			{
				return Color.clear;
			}
			return m_Pixels[y * width + x];
		}
	}

	public sealed class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;

		internal Sprite()
		{
		}

		public Texture2D texture
		{
			get { return m_Texture; }
		}

		public Rect rect
		{
			get { return m_Rect; }
		}

		// A sprite showing the rectangle of the texture (the pivot only places it when drawn).
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			return sprite;
		}
	}
}

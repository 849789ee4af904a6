// Stand-in for the Unity engine: Texture and Texture2D (a texture keeps its pixels; EncodeToPNG writes a real PNG).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		R16 = 9,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		RHalf = 15,
		RGHalf = 16,
		RGBAHalf = 17,
		RFloat = 18,
		RGFloat = 19,
		RGBAFloat = 20
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
		Mirror = 2,
		MirrorOnce = 3
	}

	public class Texture : Object
	{
		internal int textureWidth;
		internal int textureHeight;

		public virtual int width
		{
			get { return textureWidth; }
			set { textureWidth = value; }
		}

		public virtual int height
		{
			get { return textureHeight; }
			set { textureHeight = value; }
		}

		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		TextureFormat textureFormat;
		// The instance whose pixel array this is: Instantiate(texture) copies the fields, and the copy
		// takes an array of its own at its first change.
		int pixelsOwner;

		// A blank texture asset (for the host's builders).
		Texture2D() : this(4, 4, TextureFormat.RGBA32, false)
		{
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			textureWidth = width;
			textureHeight = height;
			textureFormat = format;
			pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
			pixelsOwner = GetInstanceID();
		}

		void Own()
		{
			if (pixelsOwner == GetInstanceID())
				return;
			pixels = (Color[])pixels.Clone();
			pixelsOwner = GetInstanceID();
		}

		public override int width
		{
			get { return textureWidth; }
			set { throw new Exception("Can't set width of a Texture2D; use Resize."); }
		}

		public override int height
		{
			get { return textureHeight; }
			set { throw new Exception("Can't set height of a Texture2D; use Resize."); }
		}

		// Unity clamps or repeats out-of-range coordinates by the wrap mode.
		int Index(int x, int y)
		{
			if (textureWidth <= 0 || textureHeight <= 0)
				return -1;
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % textureWidth) + textureWidth) % textureWidth;
				y = ((y % textureHeight) + textureHeight) % textureHeight;
			}
			else
			{
				x = Math.Clamp(x, 0, textureWidth - 1);
				y = Math.Clamp(y, 0, textureHeight - 1);
			}
			return y * textureWidth + x;
		}

		// Keeps what the format can hold: no alpha in RGB24 (read back as 1), 8 bits a channel.
		Color Store(Color c)
		{
			Color32 c32 = c;
			Color stored = c32;
			if (textureFormat == TextureFormat.RGB24 || textureFormat == TextureFormat.RGB565 || textureFormat == TextureFormat.DXT1)
				stored.a = 1f;
			if (textureFormat == TextureFormat.Alpha8)
				stored = new Color(1f, 1f, 1f, stored.a);
			if (textureFormat == TextureFormat.RHalf || textureFormat == TextureFormat.RGHalf || textureFormat == TextureFormat.RGBAHalf
				|| textureFormat == TextureFormat.RFloat || textureFormat == TextureFormat.RGFloat || textureFormat == TextureFormat.RGBAFloat)
				stored = c;
			return stored;
		}

		public void SetPixel(int x, int y, Color color)
		{
			int i = Index(x, y);
			if (i < 0)
				return;
			Own();
			pixels[i] = Store(color);
		}

		public Color GetPixel(int x, int y)
		{
			int i = Index(x, y);
			return i >= 0 ? pixels[i] : new Color(0f, 0f, 0f, 0f);
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(colors, 0);
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			if (colors == null || colors.Length != pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture (" + textureWidth + "x" + textureHeight + ")");
			Own();
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Store(colors[i]);
		}

		// Uploading to the GPU: nothing to do here, the pixels are already kept.
		public void Apply()
		{
		}

		// A PNG of the pixels: 8-bit RGBA (RGB for formats without alpha), rows from the top as PNG wants
		// (Unity's row 0 is the bottom one).
		public byte[] EncodeToPNG()
		{
			bool alpha = !(textureFormat == TextureFormat.RGB24 || textureFormat == TextureFormat.RGB565 || textureFormat == TextureFormat.DXT1);
			return Png.Encode(textureWidth, textureHeight, alpha, (x, y) => (Color32)pixels[y * textureWidth + x]);
		}
	}

	// The PNG file format: a minimal writer (zlib through System.IO.Compression, CRC-32 by table).
	internal static class Png
	{
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] crcTable;

		static uint Crc(byte[] data, int offset, int count, uint crc = 0xFFFFFFFFu)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			for (int i = offset; i < offset + count; i++)
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		static void WriteUInt(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24));
			s.WriteByte((byte)(v >> 16));
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] chunk = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
				chunk[i] = (byte)type[i];
			Buffer.BlockCopy(data, 0, chunk, 4, data.Length);
			WriteUInt(s, (uint)data.Length);
			s.Write(chunk, 0, chunk.Length);
			WriteUInt(s, Crc(chunk, 0, chunk.Length) ^ 0xFFFFFFFFu);
		}

		// pixel(x, y) with y counted from the bottom, as Unity's textures are.
		internal static byte[] Encode(int width, int height, bool alpha, Func<int, int, Color32> pixel)
		{
			int channels = alpha ? 4 : 3;
			int stride = width * channels + 1;
			byte[] raw = new byte[stride * height];
			for (int row = 0; row < height; row++)
			{
				int y = height - 1 - row;
				int o = row * stride;
				raw[o++] = 0; // filter: none
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixel(x, y);
					raw[o++] = c.r;
					raw[o++] = c.g;
					raw[o++] = c.b;
					if (alpha)
						raw[o++] = c.a;
				}
			}

			MemoryStream idat = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
				z.Write(raw, 0, raw.Length);

			MemoryStream ihdr = new MemoryStream();
			WriteUInt(ihdr, (uint)width);
			WriteUInt(ihdr, (uint)height);
			ihdr.WriteByte(8);                       // bit depth
			ihdr.WriteByte((byte)(alpha ? 6 : 2));   // colour type: RGBA or RGB
			ihdr.WriteByte(0);                       // compression
			ihdr.WriteByte(0);                       // filter
			ihdr.WriteByte(0);                       // interlace

			MemoryStream png = new MemoryStream();
			png.Write(Signature, 0, Signature.Length);
			WriteChunk(png, "IHDR", ihdr.ToArray());
			WriteChunk(png, "IDAT", idat.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
	}
}

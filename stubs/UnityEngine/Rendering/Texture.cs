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

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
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

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public int anisoLevel { get; set; } = 1;

		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		TextureFormat textureFormat;
		bool mipmaps;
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
			mipmaps = mipmap;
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

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap)
		{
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

		public TextureFormat format
		{
			get { return textureFormat; }
		}

		public int mipmapCount
		{
			get
			{
				if (!mipmaps)
					return 1;
				int count = 1, size = Math.Max(textureWidth, textureHeight);
				while (size > 1)
				{
					size /= 2;
					count++;
				}
				return count;
			}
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

		public Color GetPixelBilinear(float u, float v)
		{
			if (textureWidth <= 0 || textureHeight <= 0)
				return new Color(0f, 0f, 0f, 0f);
			float x = u * textureWidth - 0.5f, y = v * textureHeight - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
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

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Texture2D.SetPixels: array too small for the block");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public Color[] GetPixels(int miplevel)
		{
			return GetPixels();
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[pixels.Length];
			for (int i = 0; i < pixels.Length; i++)
				result[i] = pixels[i];
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels32: array size does not match the texture");
			Own();
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Store(colors[i]);
		}

		// Uploading to the GPU: nothing to do here, the pixels are already kept.
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public bool Resize(int width, int height)
		{
			textureWidth = width;
			textureHeight = height;
			pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
			pixelsOwner = GetInstanceID();
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			textureFormat = format;
			mipmaps = hasMipMap;
			return Resize(width, height);
		}

		// A PNG of the pixels: 8-bit RGBA (RGB for formats without alpha), rows from the top as PNG wants
		// (Unity's row 0 is the bottom one).
		public byte[] EncodeToPNG()
		{
			bool alpha = !(textureFormat == TextureFormat.RGB24 || textureFormat == TextureFormat.RGB565 || textureFormat == TextureFormat.DXT1);
			return Png.Encode(textureWidth, textureHeight, alpha, (x, y) => (Color32)pixels[y * textureWidth + x]);
		}

		// Reads a PNG (8-bit grey, grey+alpha, RGB, RGBA or palette, non-interlaced) into the texture,
		// which takes the image's size. Returns false for data it cannot read, as Unity does.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			Color32[] decoded = Png.Decode(data, out w, out h);
			if (decoded == null)
				return false;
			textureWidth = w;
			textureHeight = h;
			pixels = new Color[w * h];
			pixelsOwner = GetInstanceID();
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Store(decoded[i]);
			return true;
		}

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			return LoadImage(data);
		}

		public static Texture2D whiteTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
				for (int i = 0; i < t.pixels.Length; i++)
					t.pixels[i] = new Color(1f, 1f, 1f, 1f);
				return t;
			}
		}

		public static Texture2D blackTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
				for (int i = 0; i < t.pixels.Length; i++)
					t.pixels[i] = new Color(0f, 0f, 0f, 0f);
				return t;
			}
		}
	}

	// The PNG file format: a minimal writer and reader (zlib through System.IO.Compression, CRC-32 by table).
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

		static uint ReadUInt(byte[] d, int o)
		{
			return ((uint)d[o] << 24) | ((uint)d[o + 1] << 16) | ((uint)d[o + 2] << 8) | d[o + 3];
		}

		// Returns the pixels bottom row first (Unity's order), or null if the data is not a PNG it can read.
		internal static Color32[] Decode(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null || data.Length < 8)
				return null;
			for (int i = 0; i < 8; i++)
				if (data[i] != Signature[i])
					return null;
			int depth = 0, colourType = 0, interlace = 0;
			byte[] palette = null, paletteAlpha = null;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			while (pos + 12 <= data.Length)
			{
				int length = (int)ReadUInt(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int start = pos + 8;
				if (length < 0 || start + length + 4 > data.Length)
					return null;
				if (type == "IHDR")
				{
					width = (int)ReadUInt(data, start);
					height = (int)ReadUInt(data, start + 4);
					depth = data[start + 8];
					colourType = data[start + 9];
					interlace = data[start + 12];
				}
				else if (type == "PLTE")
				{
					palette = new byte[length];
					Buffer.BlockCopy(data, start, palette, 0, length);
				}
				else if (type == "tRNS")
				{
					paletteAlpha = new byte[length];
					Buffer.BlockCopy(data, start, paletteAlpha, 0, length);
				}
				else if (type == "IDAT")
					idat.Write(data, start, length);
				else if (type == "IEND")
					break;
				pos = start + length + 4;
			}
			if (width <= 0 || height <= 0 || depth != 8 || interlace != 0)
				return null;
			int channels;
			switch (colourType)
			{
				case 0: channels = 1; break;
				case 2: channels = 3; break;
				case 3: channels = 1; break;
				case 4: channels = 2; break;
				case 6: channels = 4; break;
				default: return null;
			}
			if (colourType == 3 && palette == null)
				return null;

			byte[] raw;
			try
			{
				idat.Position = 0;
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				using (MemoryStream output = new MemoryStream())
				{
					z.CopyTo(output);
					raw = output.ToArray();
				}
			}
			catch (InvalidDataException)
			{
				return null;
			}

			int stride = width * channels;
			if (raw.Length < (stride + 1) * height)
				return null;
			byte[] previous = new byte[stride];
			byte[] current = new byte[stride];
			Color32[] result = new Color32[width * height];
			for (int row = 0; row < height; row++)
			{
				int o = row * (stride + 1);
				int filter = raw[o];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? current[i - channels] : 0;
					int b = previous[i];
					int c = i >= channels ? previous[i - channels] : 0;
					int x = raw[o + 1 + i];
					switch (filter)
					{
						case 1: x += a; break;
						case 2: x += b; break;
						case 3: x += (a + b) / 2; break;
						case 4:
							int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
							x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
							break;
					}
					current[i] = (byte)x;
				}
				int y = height - 1 - row;
				for (int px = 0; px < width; px++)
				{
					int s = px * channels;
					Color32 col;
					switch (colourType)
					{
						case 0: col = new Color32(current[s], current[s], current[s], 255); break;
						case 2: col = new Color32(current[s], current[s + 1], current[s + 2], 255); break;
						case 3:
							int idx = current[s];
							byte alphaValue = paletteAlpha != null && idx < paletteAlpha.Length ? paletteAlpha[idx] : (byte)255;
							col = 3 * idx + 2 < palette.Length ? new Color32(palette[3 * idx], palette[3 * idx + 1], palette[3 * idx + 2], alphaValue) : new Color32(0, 0, 0, 255);
							break;
						case 4: col = new Color32(current[s], current[s], current[s], current[s + 1]); break;
						default: col = new Color32(current[s], current[s + 1], current[s + 2], current[s + 3]); break;
					}
					result[y * width + px] = col;
				}
				byte[] swap = previous;
				previous = current;
				current = swap;
			}
			return result;
		}
	}
}

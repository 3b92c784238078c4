// Stands in for Unity's engine API: UnityEngine.Texture2D (pixels held in memory, row 0 at the bottom; EncodeToPNG writes a real PNG).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		Color[] pixels;
		readonly TextureFormat format;

		Texture2D() : this(2, 2, TextureFormat.ARGB32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Resize(width, height);
		}

		void Resize(int w, int h)
		{
			m_width = w;
			m_height = h;
			pixels = new Color[w * h];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = new Color(1, 1, 1, 1);
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					pixels[(y + j) * m_width + x + i] = colors[j * blockWidth + i];
		}

		// Nothing is rendered, so what a camera "drew" reads back as opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height && destY + j < m_height; j++)
				for (int i = 0; i < (int)source.width && destX + i < m_width; i++)
					pixels[(destY + j) * m_width + destX + i] = new Color(0, 0, 0, 1);
		}

		/// <summary>
		/// This does nothing here, while Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps) { }

		/// <summary>
		/// This lays the textures out as an equal grid over the texture's current size and scales
		/// each one to its cell, while Unity packs by each texture's size and may resize the atlas.
		/// For example, 5 textures give cols 3 and rows 2, so a 300×200 texture gets 100×100 cells.
		/// </summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding)
		{
			int cols = (int)Math.Ceiling(Math.Sqrt(textures.Length)), rows = cols == 0 ? 0 : (textures.Length + cols - 1) / cols;
			var rects = new Rect[textures.Length];
			for (int n = 0; n < textures.Length; n++)
			{
				int cw = m_width / cols, ch = m_height / rows, x0 = n % cols * cw, y0 = n / cols * ch;
				rects[n] = new Rect((float)x0 / m_width, (float)y0 / m_height, (float)cw / m_width, (float)ch / m_height);
				Texture2D t = textures[n];
				if (t == null || t.m_width == 0 || t.m_height == 0)
					continue;
				for (int y = 0; y < ch - padding; y++)
					for (int x = 0; x < cw - padding; x++)
						pixels[(y0 + y) * m_width + x0 + x] = t.pixels[y * t.m_height / ch * t.m_width + x * t.m_width / cw];
			}
			return rects;
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = m_height - 1; y >= 0; y--)
				{
					var row = new byte[1 + m_width * bpp];
					for (int x = 0; x < m_width; x++)
					{
						Color c = pixels[y * m_width + x];
						int o = 1 + x * bpp;
						row[o] = Byte(c.r);
						row[o + 1] = Byte(c.g);
						row[o + 2] = Byte(c.b);
						if (alpha)
							row[o + 3] = Byte(c.a);
					}
					z.Write(row, 0, row.Length);
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, (uint)m_width);
			BigEndian(header, 4, (uint)m_height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte Byte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255); }

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
				b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}
	}
}

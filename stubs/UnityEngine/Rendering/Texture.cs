// Stand-in for Unity's Texture, Texture2D, RenderTexture, Sprite and ImageConversion (engine not available here): pixel buffers, no GPU.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal Color32[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }
		internal Texture(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
		internal void Fill(Color32 c) { Array.Fill(pixels, c); }
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Texture
	{
		Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) : base(width, height) { }
		/// <summary>
		/// Format and mipChain are ignored, so every texture here holds one level of Color32
		/// pixels, whereas Unity allocates the requested format and mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height) { }

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		// Copies from RenderTexture.active (rows counted from the bottom, as Unity does).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null) return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx < rt.width && sy < rt.height && dx < width && dy < height) pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
				}
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : base(width, height) { }
		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
		/// <summary>
		/// Empty, and GetTemporary always builds a new texture, while Unity keeps temporaries in a
		/// pool and may hand one back.
		/// </summary>
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Sprite : Object { }

	public static class ImageConversion
	{
		// An RGBA PNG, rows written top first.
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			int w = tex.width, h = tex.height;
			var data = new MemoryStream();
			using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
				for (int y = h - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < w; x++) { Color32 c = tex.pixels[y * w + x]; z.Write(new[] { c.r, c.g, c.b, c.a }); }
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 });
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1))); }
			crc = ~crc;
			s.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
			s.Write(body);
			s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
		}
	}
}

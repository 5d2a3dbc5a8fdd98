// Stand-in for UnityEngine.Texture2D: holds its pixels; EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
	public class Texture2D : Texture {
		Color[] pixels;
		public TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {
		}

		/// <summary>
		/// The mipmap argument is ignored; one level of pixels is kept.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) {
			if(x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}

		public Color GetPixel(int x, int y) {
			return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

		// Nothing is rendered: the pixels read take the rendering camera's background colour.
		public void ReadPixels(Rect source, int destX, int destY) {
			Color fill = Color.black;
			foreach(Camera c in FindObjectsOfType<Camera>()) {
				if(c.targetTexture != null && c.targetTexture == RenderTexture.active) fill = c.backgroundColor;
			}
			for(int y = 0; y < (int)source.height; y++) {
				for(int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, fill);
			}
		}

		/// <summary>
		/// Does nothing here, since pixels are only held in memory; Unity uploads them to the
		/// graphics device.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG() {
			bool alpha = format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			for(int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for(int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					raw.WriteByte(toByte(c.r));
					raw.WriteByte(toByte(c.g));
					raw.WriteByte(toByte(c.b));
					if(alpha) raw.WriteByte(toByte(c.a));
				}
			}
			MemoryStream packed = new MemoryStream();
			using(ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			writeInt(header, 0, width);
			writeInt(header, 4, height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			chunk(png, "IHDR", header);
			chunk(png, "IDAT", packed.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte toByte(float v) {
			return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
		}

		static void writeInt(byte[] buffer, int offset, int value) {
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void chunk(Stream output, string type, byte[] data) {
			byte[] head = new byte[8];
			writeInt(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			output.Write(head, 0, 8);
			output.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for(int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for(int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			writeInt(tail, 0, (int)~crc);
			output.Write(tail, 0, 4);
		}
	}
}

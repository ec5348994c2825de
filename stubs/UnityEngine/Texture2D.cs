// Stand-in of Unity's Texture2D (UnityEngine), which is not on these machines:
// it keeps the image bytes it is given (size from a PNG header) and the pixels set on it; it decodes and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		int w, h;
		byte[] data;
		readonly Dictionary<int, Color> pixels = new Dictionary<int, Color>();

		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
		}

		public int width { get { return w; } }
		public int height { get { return h; } }

		public Color GetPixel(int x, int y)
		{
			Color color;
			return pixels.TryGetValue(y * w + x, out color) ? color : Color.white;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h)
				pixels[y * w + x] = color;
		}

		public void Apply()
		{
		}

		public bool LoadImage(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
				return false;
			data = bytes;
			if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				w = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				h = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
			return true;
		}

		public byte[] EncodeToJPG()
		{
			return data ?? new byte[0];
		}

		public override string ToString()
		{
			return name != string.Empty ? name : w + "x" + h;
		}
	}
}

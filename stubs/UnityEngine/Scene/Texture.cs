// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture, Cubemap and MovieTexture: plain pixel buffers
// (8 bits a channel, row 0 at the bottom as in Unity), ReadPixels from RenderTexture.active or the screen,
// EncodeToPNG / LoadImage through Scene/Png.cs.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, DXT1 = 10, BGRA32 = 14 }

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		// The pixels, width * height, row by row from the bottom row up.
		internal Color32[] pixels = new Color32[0];

		[NonSerialized] IntPtr nativePtr;

		// An opaque handle standing for the graphics resource: GCHandle.FromIntPtr(ptr).Target is this texture.
		public IntPtr GetNativeTexturePtr()
		{
			if (nativePtr == IntPtr.Zero)
			{
				nativePtr = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak));
			}
			return nativePtr;
		}

		internal void Allocate(int w, int h)
		{
			w = Math.Max(0, w);
			h = Math.Max(0, h);
			pixels = new Color32[w * h];
			width = w;
			height = h;
		}

		internal Color32 PixelAt(int x, int y)
		{
			int w = width, h = height;
			if (w == 0 || h == 0)
			{
				return new Color32(0, 0, 0, 0);
			}
			x = ((x % w) + w) % w;
			y = ((y % h) + h) % h;
			return pixels[y * w + x];
		}

		internal void Fill(Color color)
		{
			Color32 c = ToColor32(color);
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = c;
			}
		}

		internal static Color32 ToColor32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		internal static Color ToColor(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		static byte ToByte(float v)
		{
			return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);
		}
	}

	public class Texture2D : Texture
	{
		internal TextureFormat format;

		static Texture2D white;

		// A 4x4 all-white texture.
		public static Texture2D whiteTexture
		{
			get
			{
				if (white == null)
				{
					white = new Texture2D(4, 4);
					white.name = "UnityWhite";
					white.Fill(new Color(1f, 1f, 1f, 1f));
				}
				return white;
			}
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			format = textureFormat;
			Allocate(width, height);
			if (!HasAlpha)
			{
				Fill(new Color(0f, 0f, 0f, 1f));
			}
		}

		bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.DXT1; } }

		public Color GetPixel(int x, int y)
		{
			return ToColor(PixelAt(x, y));
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
			{
				return;
			}
			Color32 c = ToColor32(color);
			if (!HasAlpha)
			{
				c.a = 255;
			}
			pixels[y * width + x] = c;
		}

		// Uploads to the graphics card in Unity; the buffer is the texture here.
		public void Apply() { }

		// The content after a resize is undefined in Unity; here it is cleared.
		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		// Copies the rectangle of the active render texture (or of the screen when none is active, which
		// holds the background colour of the camera drawn last onto it) to (destX, destY) of this texture.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture src = RenderTexture.active;
			int srcW = src != null ? src.width : Screen.width;
			int srcH = src != null ? src.height : Screen.height;
			Color32 screen = ToColor32(Camera.ScreenColor());
			int x0 = (int)source.x, y0 = (int)source.y;
			int w = (int)source.width, h = (int)source.height;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
					if (sx < 0 || sy < 0 || sx >= srcW || sy >= srcH || dx < 0 || dy < 0 || dx >= width || dy >= height)
					{
						continue;
					}
					Color32 c = src != null ? src.pixels[sy * srcW + sx] : screen;
					if (!HasAlpha)
					{
						c.a = 255;
					}
					pixels[dy * width + dx] = c;
				}
			}
		}

		// Raw bytes in the texture's format: 3 bytes a pixel for RGB24, 4 for RGBA32 and BGRA32.
		public void LoadRawTextureData(byte[] data)
		{
			int size = format == TextureFormat.RGB24 ? 3 : 4;
			for (int i = 0; i < pixels.Length && (i + 1) * size <= data.Length; i++)
			{
				int o = i * size;
				if (format == TextureFormat.RGB24)
				{
					pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255);
				}
				else if (format == TextureFormat.BGRA32)
				{
					pixels[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]);
				}
				else
				{
					pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
				}
			}
		}

		public byte[] EncodeToPNG()
		{
			return Png.Encode(pixels, width, height, HasAlpha);
		}

		// Reads a PNG into the texture, which takes the image's size; false for data that is not a PNG.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			Color32[] read = Png.Decode(data, out w, out h);
			if (read == null)
			{
				return false;
			}
			pixels = read;
			width = w;
			height = h;
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public int depth { get; set; }
		public int antiAliasing { get; set; } = 1;

		public RenderTexture(int width, int height, int depth)
		{
			Allocate(width, height);
			this.depth = depth;
		}

		public bool Create() { return true; }

		// No hardware resources stand behind it.
		public void Release() { }
	}

	public class Cubemap : Texture
	{
		// The colour of each face after Camera.RenderToCubemap.
		internal Color faceColor;
	}

	// A plain clock: a movie plays for duration seconds of unscaled time after Play.
	public class MovieTexture : Texture
	{
		public float duration { get; set; }
		public AudioClip audioClip { get; set; }

		float startedAt = -1f;

		public bool isPlaying { get { return startedAt >= 0f && Time.unscaledTime - startedAt < duration; } }

		public void Play()
		{
			if (!isPlaying)
			{
				startedAt = Time.unscaledTime;
			}
		}

		public void Stop() { startedAt = -1f; }
	}
}

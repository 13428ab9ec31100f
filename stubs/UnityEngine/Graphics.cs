// Stand-in for Unity's renderers and textures (UnityEngine): nothing is drawn on a screen; textures
// keep their pixels on the CPU, so Blit, DrawTexture (alpha-blended) and ReadPixels really paint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public void SetInt(string property, int value) => ints[property] = value;
		public int GetInt(string property) => ints.TryGetValue(property, out int v) ? v : 0;
	}

	public class MaterialPropertyBlock { }

	public class Renderer : Behaviour
	{
		public int sortingOrder;
		[NonSerialized] Material instance;
		/// <summary>
		/// The instance is a new, empty Material named after the renderer's object, unlike Unity,
		/// which copies the shared material and names it after that material.
		/// </summary>
		public Material material => instance ??= new Material { name = name + " (Instance)" };
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : MonoBehaviour
	{
		public float duration = 1;
		float startTime;
		void Awake() => startTime = Time.time;
		/// <summary>
		/// Alive only for duration seconds after Awake, whatever its particles, unlike Unity, which
		/// reports alive while the system emits or has live particles.
		/// </summary>
		public bool IsAlive() => Time.time - startTime < duration;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public enum TextureFormat { ARGB32, RGBA32 }
	public enum RenderTextureFormat { ARGB32 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		// Rows from the bottom, as Unity's textures.
		internal Color[] pixels;
		internal Color Pixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void Apply() { }
		// Copies a rect of the active render texture (rows from the bottom) to (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture rt = RenderTexture.active;
			int w = Math.Min((int)source.width, Math.Min(width - destX, rt.width - (int)source.x));
			for (int y = 0; y < (int)source.height && destY + y < height && (int)source.y + y < rt.height; y++)
				Array.Copy(rt.pixels, ((int)source.y + y) * rt.width + (int)source.x, pixels, (destY + y) * width + destX, w);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		RenderTexture(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		/// <summary>
		/// Each call makes a new texture and ignores depth and format, unlike Unity, which may hand
		/// back a pooled one.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height);
		public void Release() => pixels = new Color[0];
		public static void ReleaseTemporary(RenderTexture temporary) => temporary.Release();
		internal void Set(int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				pixels[y * width + x] = c;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect };
	}

	public static class GL
	{
		internal static Rect pixelMatrix;
		static readonly Stack<Rect> saved = new Stack<Rect>();
		public static void PushMatrix() => saved.Push(pixelMatrix);
		public static void PopMatrix() => pixelMatrix = saved.Count > 0 ? saved.Pop() : default;
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) => pixelMatrix = new Rect(left, top, right - left, bottom - top);
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (source.width == dest.width && source.height == dest.height)
			{
				Array.Copy(source.pixels, dest.pixels, dest.pixels.Length);
				return;
			}
			for (int y = 0; y < dest.height; y++)
				for (int x = 0; x < dest.width; x++)
					dest.Set(x, y, source.Pixel(x * source.width / dest.width, y * source.height / dest.height));
		}

		// Blends the texture over the active render texture; with LoadPixelMatrix(0, w, h, 0) the rect
		// is measured in pixels from the top left.
		public static void DrawTexture(Rect screenRect, Texture texture)
		{
			RenderTexture rt = RenderTexture.active;
			bool fromTop = GL.pixelMatrix.height > 0;
			int w = (int)screenRect.width, h = (int)screenRect.height;
			for (int ty = 0; ty < h; ty++)
				for (int tx = 0; tx < w; tx++)
				{
					int x = (int)screenRect.x + tx;
					int y = fromTop ? rt.height - (int)screenRect.y - h + ty : (int)screenRect.y + ty;
					if (x < 0 || y < 0 || x >= rt.width || y >= rt.height)
						continue;
					Color src = texture.Pixel(tx * texture.width / w, ty * texture.height / h), dst = rt.Pixel(x, y);
					float a = src.a + dst.a * (1 - src.a);
					rt.Set(x, y, a <= 0 ? Color.clear : new Color(
						(src.r * src.a + dst.r * dst.a * (1 - src.a)) / a,
						(src.g * src.a + dst.g * dst.a * (1 - src.a)) / a,
						(src.b * src.a + dst.b * dst.a * (1 - src.a)) / a, a));
				}
		}
	}
}

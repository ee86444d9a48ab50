// Stand-in for UnityEngine.Texture, Texture2D and Texture2DArray: keep their size, format,
// sampling settings and pixels (where pixels are read or written); nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17 }

    public partial class Texture : Object
    {
        public static bool streamingTextureDiscardUnusedMips { get; set; }
        /// <summary>
        /// The memory counters always read 0 here, while Unity reports the bytes its textures use.
        /// </summary>
        public static ulong totalTextureMemory => 0;
        public static ulong targetTextureMemory => 0;
        public static ulong desiredTextureMemory => 0;
        public static ulong currentTextureMemory => 0;
        public static ulong nonStreamingTextureMemory => 0;
        public static ulong streamingTextureLoadingCount => 0;

        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount => 1;
    }

    public partial class Texture2D : Texture
    {
        Color[] m_pixels;
        readonly int m_mipCount;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_mipCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
        }

        public TextureFormat format { get; private set; }
        public override int mipmapCount => m_mipCount;
        public bool streamingMipmaps { get; set; }
        public int requestedMipmapLevel { get; set; }
        /// <summary>
        /// The requested level counts as loaded at once here; Unity streams mip levels in over
        /// later frames.
        /// </summary>
        public int loadedMipmapLevel => requestedMipmapLevel;
        public int loadingMipmapLevel => requestedMipmapLevel;
        public bool IsRequestedMipmapLevelLoaded() => true;

        Color[] Pixels => m_pixels ?? (m_pixels = new Color[width * height]);

        public Color GetPixel(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
            else { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); }
            return Pixels[y * width + x];
        }
        // Bilinear sample at normalized coordinates, pixel centres at (i + 0.5) / size.
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float tx = x - x0, ty = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
        }
        /// <summary>
        /// makeNoLongerReadable is ignored here, so pixels can still be read, while in Unity it
        /// frees the CPU copy and later reads fail.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        // Nothing is rendered, so a render texture holds no pixels to read: the area reads as clear.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, default);
        }

        // Raw data in the texture's layout (RGBAHalf, ARGB32 or RGBA32) becomes the kept pixels.
        public void LoadRawTextureData(byte[] data)
        {
            var px = Pixels;
            for (int i = 0; i < px.Length; i++)
            {
                switch (format)
                {
                    case TextureFormat.RGBAHalf:
                        // Data too short for all pixels stops the load partway here and leaves the
                        // rest as they were; Unity instead rejects such data with an error.
                        if (data.Length < (i + 1) * 8) return;
                        px[i] = new Color((float)BitConverter.ToHalf(data, i * 8), (float)BitConverter.ToHalf(data, i * 8 + 2), (float)BitConverter.ToHalf(data, i * 8 + 4), (float)BitConverter.ToHalf(data, i * 8 + 6));
                        break;
                    case TextureFormat.ARGB32:
                        if (data.Length < (i + 1) * 4) return;
                        px[i] = new Color(data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f, data[i * 4] / 255f);
                        break;
                    default:
                        if (data.Length < (i + 1) * 4) return;
                        px[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
                        break;
                }
            }
        }
    }

    public partial class Texture2DArray : Texture
    {
        readonly Color[][] m_slices;

        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain) : this(width, height, depth, textureFormat, mipChain, false) { }
        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            format = textureFormat;
            m_slices = new Color[depth][];
        }

        public int depth { get; }
        public TextureFormat format { get; }
        public void SetPixels(Color[] colors, int arrayElement) => m_slices[arrayElement] = (Color[])colors.Clone();
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }
}

// Stand-in for UnityEngine.Texture, Texture2D and Texture2DArray: keep their size, format,
// sampling settings and pixels (where pixels are read or written); nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, BC7 = 25, R8 = 63 }

    public partial class Texture : Object
    {
        public static bool streamingTextureDiscardUnusedMips { get; set; }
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
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
    }

    public partial class Texture2D : Texture
    {
        Color[] m_pixels;
        readonly int m_mipCount;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_mipCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
        }

        static Texture2D s_white, s_black;
        public static Texture2D whiteTexture => s_white ?? (s_white = Filled(Color.white));
        public static Texture2D blackTexture => s_black ?? (s_black = Filled(Color.black));
        static Texture2D Filled(Color c) { var t = new Texture2D(4, 4); t.SetPixels(Array.ConvertAll(new Color[16], _ => c)); return t; }

        public TextureFormat format { get; private set; }
        public override int mipmapCount => m_mipCount;
        public bool streamingMipmaps { get; set; }
        public int requestedMipmapLevel { get; set; }
        public int loadedMipmapLevel => requestedMipmapLevel;
        public int loadingMipmapLevel => requestedMipmapLevel;
        public bool IsRequestedMipmapLevelLoaded() => true;
        public void ClearRequestedMipmapLevel() => requestedMipmapLevel = 0;

        Color[] Pixels => m_pixels ?? (m_pixels = new Color[width * height]);

        public Color GetPixel(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
            else { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); }
            return Pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
        }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height) => Reinitialize(width, height);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Reinitialize(width, height); }
        public bool Reinitialize(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = null;
            return true;
        }

        // Nothing is rendered, so a render texture holds no pixels to read: the area reads as clear.
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, default);
        }

        // Raw data in RGBAHalf/RGBAFloat/RGBA32 layouts becomes the kept pixels.
        public void LoadRawTextureData(byte[] data)
        {
            var px = Pixels;
            for (int i = 0; i < px.Length; i++)
            {
                switch (format)
                {
                    case TextureFormat.RGBAHalf:
                        if (data.Length < (i + 1) * 8) return;
                        px[i] = new Color((float)BitConverter.ToHalf(data, i * 8), (float)BitConverter.ToHalf(data, i * 8 + 2), (float)BitConverter.ToHalf(data, i * 8 + 4), (float)BitConverter.ToHalf(data, i * 8 + 6));
                        break;
                    case TextureFormat.RGBAFloat:
                        if (data.Length < (i + 1) * 16) return;
                        px[i] = new Color(BitConverter.ToSingle(data, i * 16), BitConverter.ToSingle(data, i * 16 + 4), BitConverter.ToSingle(data, i * 16 + 8), BitConverter.ToSingle(data, i * 16 + 12));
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
        public void SetPixels(Color[] colors, int arrayElement) => SetPixels(colors, arrayElement, 0);
        public void SetPixels(Color[] colors, int arrayElement, int miplevel) { if (miplevel == 0) m_slices[arrayElement] = (Color[])colors.Clone(); }
        public Color[] GetPixels(int arrayElement) => (Color[])(m_slices[arrayElement] ?? new Color[width * height]).Clone();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }
}

// Stand-in for UnityEngine.RenderTexture: keeps its size, format and flags; never rendered into.
namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public partial class RenderTexture : Texture
    {
        bool m_created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
        /// <summary>
        /// mipCount is dropped here, while Unity gives the texture that many mip levels.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, int mipCount) : this(width, height, depth, format) { }
        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format)
        {
            useMipMap = textureToCopy.useMipMap;
            antiAliasing = textureToCopy.antiAliasing;
            enableRandomWrite = textureToCopy.enableRandomWrite;
            filterMode = textureToCopy.filterMode;
        }

        /// <summary>
        /// A new texture is made on every call here; Unity may hand back one from its pool of
        /// released temporaries.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();

        public int depth { get; set; }
        RenderTextureFormat format;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public int antiAliasing { get; set; } = 1;
        public bool enableRandomWrite { get; set; }
        public bool Create() => m_created = true;
        public bool IsCreated() => m_created;
        public void Release() => m_created = false;
    }
}

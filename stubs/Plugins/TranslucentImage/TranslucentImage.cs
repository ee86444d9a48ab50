// Stand-in for LeTai's TranslucentImage: a UI Image that would show a blurred copy of what lies
// behind it; keeps its settings and source, draws nothing.
using UnityEngine.UI;

namespace LeTai.Asset.TranslucentImage
{
    public partial class TranslucentImage : Image
    {
        public TranslucentImageSource source;
        public float vibrancy = 1f;
        public float brightness;
        public float flatten = 0.1f;
        public float spriteBlending = 0.65f;
    }
}

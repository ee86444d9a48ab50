// Stand-in for UnityEngine.UI.RawImage: keeps its texture, draws nothing.
namespace UnityEngine.UI
{
    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}

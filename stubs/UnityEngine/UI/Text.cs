// Stand-in for UnityEngine.UI.Text: keeps its string, draws nothing.
namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}

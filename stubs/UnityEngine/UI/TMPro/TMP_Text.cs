// Stand-in for TMPro.TMP_Text and TextMeshProUGUI: keep the text and its font settings, draw
// nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract partial class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public FontStyles fontStyle { get; set; }
    }

    public partial class TextMeshProUGUI : TMP_Text
    {
    }
}

// Stand-in for TMPro.TMP_Text and TextMeshProUGUI: keeps the text and its font settings, draws
// nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract partial class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value; } }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public Color32 outlineColor { get; set; }
    }

    public partial class TextMeshProUGUI : TMP_Text
    {
    }
}

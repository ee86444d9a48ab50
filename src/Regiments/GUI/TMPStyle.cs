/*
 * Style asset that copies font, colour and whole-number size onto a TextMeshPro UI text, always
 * overwriting all three.
 */
using UnityEngine;
using TMPro;

namespace meldefen.Regiments.GUI
{
    [CreateAssetMenu(menuName = "UI/Styles/TextMeshStyle")]
    public class TMPStyle : ScriptableObject
    {
        // Fields
        public TMP_FontAsset font;
        public Color color;
        public int size;

        // Methods
        public void ApplyTo(TextMeshProUGUI target)
        {
            Apply(target);
        }
        private void Apply(TextMeshProUGUI target)
        {
            target.font = font;
            target.color = color;
            target.fontSize = size;
        }
    }
}

/*
 * Style asset for sliders: handleColors becomes the slider's tint block, and plain colours go to
 * its Background and fill images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    [CreateAssetMenu(menuName = "UI/Styles/SliderStyle")]
    public class SliderStyle : ScriptableObject
    {
        // Fields
        public Color bkgColor;
        public Color fillColor;
        [Space(3)]
        public ColorBlock handleColors;

        // Methods
        public void ApplyTo(Slider target)
        {
            Apply(target);
        }
        private void Apply(Slider target)
        {
            target.colors = handleColors;

            // Transform.Find looks only among direct children, so the track must be a child named
            // Background.
            target.transform
            .Find("Background")
            .GetComponent<Image>()
            .color = bkgColor;

            target.fillRect.GetComponentInChildren<Image>().color = fillColor;
        }
    }
}

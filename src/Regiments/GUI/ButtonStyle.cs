/*
 * Style asset for buttons: ApplyTo sets the button image's sprite and image type, styles every
 * TextMeshPro label under the button, then sets up either color-tint or sprite-swap transitions
 * depending on the chosen mode.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    [CreateAssetMenu(menuName = "UI/Styles/ButtonStyle")]
    public class ButtonStyle : ScriptableObject
    {
        public enum eStyle
        {
            Color,
            Sprite
        }

        public eStyle style;
        public Image.Type imageType;

        [Space(5)]
        public TMPStyle labelStyle;

        public Sprite baseSprite;

        public SpriteState sprites;

        [Header("Sprite Mode")]
        public Color multColor = Color.white;

        [Header("Color mode")]
        public ColorBlock colors;

        public void ApplyTo(Button target)
        {
            Apply(target);
        }

        void Apply(Button target)
        {
            target.image.sprite = baseSprite;
            target.image.type = imageType;

            target.GetComponentsInChildren<TextMeshProUGUI>()
                .ForEach(l => labelStyle.ApplyTo(l));

            // In color mode the image is reset to white so the ColorTint block's colors are not
            // multiplied by a tint left over from sprite mode.
            if (style == eStyle.Color)
            {
                target.image.color = Color.white;
                target.transition = Selectable.Transition.ColorTint;
                target.colors = colors;
            }
            else
            {
                // Sprite mode keeps multColor as a permanent tint on every swapped sprite.
                target.image.color = multColor;
                target.transition = Selectable.Transition.SpriteSwap;
                target.spriteState = sprites;

            }
        }
    }
}

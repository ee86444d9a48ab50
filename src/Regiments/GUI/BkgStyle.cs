/*
 * Reusable style asset, created from the asset menu, that copies its sprite and color onto a given
 * UI Image, replacing both previous values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    [CreateAssetMenu(menuName = "UI/Styles/BkgStyle")]

    public class BkgStyle : ScriptableObject
    {
        public Sprite sprite;
        public Color color;

        public void ApplyTo(Image target)
        {
            Apply(target);
        }

        void Apply(Image target)
        {
            target.sprite = sprite;
            target.color = color;
        }

    }
}

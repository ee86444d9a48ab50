/*
 * Style asset holding a ColorBlock that ApplyTo copies onto a Selectable's colors, replacing all
 * of its tint and fade settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    [CreateAssetMenu(menuName = "UI/Styles/SelectableStyle")]
    public class SelectableStyle : ScriptableObject
    {
        // Fields
        public ColorBlock colors;

        // Methods
        public void ApplyTo(Selectable target)
        {
            Apply(target);
        }
        private void Apply(Selectable target)
        {
            target.colors = colors;
        }
    }
}

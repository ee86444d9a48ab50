using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    /// <summary>
    /// Tints an icon with its platoon commander's colour every frame, and uses an adjusted version
    /// of that colour while the platoon is selected.
    /// </summary>
    public class IconColorBySide : WorldUIModulePlatoonLinked
    {
        protected Image icon;

        protected override void Start()
        {
            base.Start();
            icon = GetComponent<Image>();
        }

        void Update()
        {
            Color color = platoon.commander.color;
            icon.color = platoon.isSelected ? color._AdjHSV(1, 0.75f, 2) : color;
        }
    }
}

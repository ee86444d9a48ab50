/*
 * Applies the base class's distance alpha to an icon every frame, keeping the icon's colour and
 * replacing its alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class IconDistanceFadeOut : DistanceFadeOutBase
    {
        public Image icon;

        protected override void Update()
        {
            base.Update();
            icon.color = icon.color._SwitchAlpha(alpha);
        }
    }
}

/*
 * Shows one ammo warning icon whose colour follows a fixed priority each frame: refitting first,
 * then critical ammo, then ammo01 below 0.45, and otherwise hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltAmmoIcon : WorldUIModulePlatoonLinked
    {
        [SerializeField] private Image image;
        [SerializeField] private Color criticalColor;
        [SerializeField] private Color lowColor;
        [SerializeField] private Color refitColor;

        private ColorAnimator colorAnim;


        protected override void Start() 
        {
            base.Start();

            // Animates between the refit colour and a copy of it at alpha 0.01; its current colour
            // is read every frame while refitting.
            colorAnim = new ColorAnimator(refitColor, refitColor._SwitchAlpha(0.01f));
        }

        private void OnDestroy() 
        {
            // Null-conditional because the animator only exists once Start has run.
            colorAnim?.OnDestroy();
        }

        private void Update()
        {
            if (platoon.refit.isRefitting)
            {
                image.enabled = true;
                image.color = colorAnim.currentColor;
            }
            else if (platoon.ammo.ammoCritical)
            {
                image.enabled = true;
                image.color = criticalColor;
            }
            else if (platoon.ammo.ammo01 < 0.45f)
            {
                image.enabled = true;
                // Example: ammo01 of 0.40 with ammoCritical false lands here, while 0.45 or more
                // hides the icon.
                image.color = lowColor;
            }
            else
            {
                image.enabled = false;
            }
        }
    }
}

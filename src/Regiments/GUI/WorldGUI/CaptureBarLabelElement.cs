/*
 * Shows a zone's capture progress as a colored fill bar on a child of the CapturableZone. The bar
 * is hidden whenever progress sits at exactly 0 or 1.
 */
using meldefen.Regiments.Zones;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class CaptureBarLabelElement : MonoBehaviour
    {
        protected CapturableZone objZone;

        [SerializeField]
        protected Image barFill;

        protected void Start()
        {
            // Looks upward from this object, so the bar must sit under the zone's hierarchy.
            objZone = GetComponentInParent<CapturableZone>();
        }

        protected virtual void Update()
        {
            // While capturing, the bar shows the side that is taking the zone. Otherwise it shows
            // the current owner.
            Color targetColor = objZone.state == CapturableZone.eFlagStates.Capturing ? objZone.dominantSide.SideToColor() : objZone.currentSide.SideToColor();

            // Exact float comparison: only a progress of precisely 0 or 1 hides the bar. A value
            // such as 0.999 still draws.
            if(objZone.captureProgress == 1f || objZone.captureProgress == 0f)
            {
                barFill.enabled = false;

                return;
            }

            barFill.enabled = true;

            barFill.color = targetColor;

            // Progress maps directly to the fill. For example, 0.4 fills 40% of the image.
            barFill.fillAmount = objZone.captureProgress;
        }
    }
}

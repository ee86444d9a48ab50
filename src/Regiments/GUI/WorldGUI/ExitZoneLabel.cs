/*
 * Labels an exit zone with a localized name and an icon, both tinted each frame to the zone's
 * allegiance. A lock icon is shown only when a NodeZone sits on the same object. It appears while
 * that node cannot be captured by Blue and does not belong to the active player's side.
 */
using meldefen.Regiments.Zones;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Localization;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class ExitZoneLabel : ZoneLabelBase
    {
        ExitZone exitZone;

        [SerializeField]
        Image icon;

        [SerializeField]
        L10NTextReplacer exitName;

        [SerializeField]
        GameObject lockIcon;

        NodeZone nodeZone;
        /// <summary>
        /// Cached once in Setup, so Update does not repeat the component lookup.
        /// </summary>
        bool hasNodeZone;


        public void Setup(ExitZone exitZone, string exitLocID)
        {
            this.exitZone = exitZone;

            nodeZone = exitZone.GetComponent<NodeZone>();
            hasNodeZone = nodeZone != null;

            exitName.SetID(exitLocID);

            // Without a NodeZone, the lock is hidden here and Update never shows it again.
            if (!hasNodeZone) { lockIcon.SetActiveLazy(false); }
        }

        void Update()
        {
            Color color = exitZone.core.allegiance.allegianceColor._SwitchAlpha(1f);
            icon.color = color;
            exitName.text.color = color;

            if(hasNodeZone)
            {
                // For example, a node held by an enemy and not capturable by Blue shows the lock.
                lockIcon.SetActiveLazy(!nodeZone.isCapturableByBlue && !nodeZone.core.allegiance.BelongsTo(GameQueries.activePlayer.side));
            }
        }
    }
}

/*
 * Text label over a zone. Setup sets the localized tokens and text colour, then subscribes to the
 * zone so the canvas follows the zone's enable and disable events. A single token is wrapped into
 * a one-item array.
 */
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Localization;
using meldefen.Regiments.Zones;


using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{

public class ZoneLabel : ZoneLabelBase
{
    [SerializeField]
    private TextMeshProUGUI label;

    [SerializeField]
    private L10NTextReplacer locTR;

    public void Setup( ZoneCore zone, string locToken, Color textColor ) => Setup( zone, new string[]{ locToken }, textColor );

    public void Setup( ZoneCore zone, string[] locTokens, Color textColor )
    {
        locTR.SetID( locTokens );
        this.label.color = textColor;
        Subscribe( zone );
    }
}

}

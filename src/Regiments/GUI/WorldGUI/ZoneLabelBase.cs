/*
 * Base for zone labels that shows or hides the label canvas on the zone's enable and disable
 * events, and unhooks them on destroy.
 */
using meldefen.Regiments.Zones;

using UnityEngine;


namespace meldefen.Regiments.GUI.WorldGUI
{

public abstract class ZoneLabelBase : MonoBehaviour
{
    public Canvas canvas;

    protected ZoneCore zone;

    /// <summary>
    /// Call this once: a second call replaces the stored zone but leaves the first zone's handlers
    /// attached.
    /// </summary>
    protected virtual void Subscribe( ZoneCore zone )
    {
        this.zone = zone;
        zone.ZoneEnabled += ZoneEnabledHandler;
        zone.ZoneDisabled += ZoneDisabledHandler;
    }

    private void OnDestroy()
    {
        if( zone != null )
        {
            this.zone.ZoneEnabled -= ZoneEnabledHandler;
            this.zone.ZoneDisabled -= ZoneDisabledHandler;
        }
    }

    protected virtual void ZoneEnabledHandler() => this.canvas.enabled = true;

    protected virtual void ZoneDisabledHandler() => this.canvas.enabled = false;
}
}

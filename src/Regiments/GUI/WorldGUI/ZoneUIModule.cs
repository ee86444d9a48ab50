/*
 * World UI module base that finds its ZoneCore on this object or a parent at Start, for subclasses
 * to use afterwards.
 */
using meldefen.Regiments.Zones;

using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{

public class ZoneUIModule : WorldUIModuleBase
{
    protected ZoneCore zone;

    protected override void Start()
    {
        base.Start();
        this.zone = GetComponentInParent<ZoneCore>();
    }
}

}

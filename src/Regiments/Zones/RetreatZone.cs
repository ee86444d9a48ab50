/*
 * Marks a zone for retreat and has no other behaviour: it only adds itself to, and removes itself
 * from, the zone manager's retreat list.
 */
using System.Collections.Generic;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public class RetreatZone : GameplayZoneBase
    {
        protected override void RegisterWithManager()
        {
            ZoneManager.active.retreatZones.Add(this);
        }

        protected override void UnregisterWithManager()
        {
            ZoneManager.active.retreatZones.Remove(this);
        }
    }
}

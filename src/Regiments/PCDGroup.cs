/*
 * Pairs a gameplay zone with a list of platoon construction data. The second constructor takes an
 * existing list and throws if it is null.
 */
using meldefen.Regiments.Zones;
using System;
using System.Collections.Generic;


namespace meldefen.Regiments
{
    public class PCDGroup<T> where T : GameplayZoneBase
    {
        public List<PlatoonConstructionData> pcds;
        public T zone;
        public string extraGUID;

        public PCDGroup(T zone)
        {
            this.zone = zone;
            this.pcds = new List<PlatoonConstructionData>();
        }

        public PCDGroup(T zone, List<PlatoonConstructionData> pcds) : this(zone)
        {
            this.pcds = pcds ?? throw new ArgumentNullException(nameof(pcds));
        }
    }
}

/*
 * FormationUtils sorts platoons into rear (artillery, HQ, AA or helicopter) and forward.
 * IndexedFormation pairs a LineFormation with a fixed-size platoon array, so a platoon's array
 * index is also its slot on the line. Every lookup scans the array linearly and throws when the
 * platoon or a free slot is missing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Formations
{
    public static class FormationUtils
    {
        public static bool IsFwdPlatoon(PlatoonCore platoon)
        {
            return !IsRearPlatoon(platoon);
        }

        /// <summary>
        /// This is an extension method, and IsFwdPlatoon is simply its negation.
        /// </summary>
        public static bool IsRearPlatoon(this PlatoonCore platoon)
        {
            return platoon.parameters.isArtillery || platoon.parameters.isHQ || platoon.parameters.isAA || platoon.parameters.isHelicopter;
        }
    }

    public class IndexedFormation
    {
        public LineFormation formation;
        public PlatoonCore[] platoons;
        /// <summary>
        /// Raised by RegisterPlatoon and lowered by UnregisterPlatoon.
        /// </summary>
        public int livePltsCount = 0;

        public IndexedFormation(int capacity)
        {
            formation = new LineFormation(capacity);
            platoons = new PlatoonCore[capacity];
        }

        /// <summary>
        /// The line's capacity equals the list length, and the platoons are copied into the array
        /// in list order.
        /// </summary>
        public IndexedFormation(List<PlatoonCore> platoons)
        {
            formation = new LineFormation(platoons.Count);
            this.platoons = platoons.ToArray();
        }

        public void RegisterPlatoon(PlatoonCore plt)
        {
            // Duplicates are rejected by reference before any slot is taken, so one platoon can
            // never hold two slots.
            if (ExistsInFormation(plt))
                throw new System.Exception("Trying to register an already registered platoon");

            // Takes the lowest empty slot. If the platoon at index 1 of three is removed, the next
            // registration goes into index 1.
            var index = FindEmptyIndex();
            platoons[index] = plt;
            livePltsCount++;
        }

        public void UnregisterPlatoon(PlatoonCore plt)
        {
            var index = FindIndexForPlatoon(plt);
            // The slot is cleared rather than compacted, so the other platoons keep their indices
            // and therefore their points.
            platoons[index] = null;
            livePltsCount--;
        }

        public FormationPoint GetPointForPlatoon(PlatoonCore plt)
        {
            var index = FindIndexForPlatoon(plt);
            // Even indices fall on +x and odd indices on −x, with index 0 at the centre of the
            // line.
            return formation.GetPoint(index);
        }

        public FormationPoint GetPoint(int index)
        {
            return formation.GetPoint(index);
        }

        public FormationPoint GetPointForPlatoon(PlatoonCore plt, Matrix4x4 customMatrix)
        {
            var index = FindIndexForPlatoon(plt);
            return formation.GetPoint(index, customMatrix);
        }

        public FormationPoint GetPoint(int index, Matrix4x4 customMatrix)
        {
            return formation.GetPoint(index, customMatrix);
        }

        int FindEmptyIndex()
        {
            for (int i = 0; i < platoons.Length; i++)
            {
                if (platoons[i] == null)
                    return i;
            }
            throw new System.Exception("No empty index found. Use hasSlot before RegisterPlatoon() call");
        }

        int FindIndexForPlatoon(PlatoonCore plt)
        {
            for (int i = 0; i < platoons.Length; i++)
            {
                if (platoons[i] == plt)
                    return i;
            }

            throw new System.Exception("Platoon not found");
        }

        bool ExistsInFormation(PlatoonCore plt)
        {
            for (int i = 0; i < platoons.Length; i++)
            {
                if (platoons[i] == plt)
                    return true;
            }
            return false;
        }
    }
}

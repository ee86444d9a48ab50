/*
 * Manages a platoon's units through a fixed list of maxUnitCount slots. A slot's index is also the
 * unit's name, its formation point and its constructor id. After every spawn or removal, units is
 * rebuilt from the occupied slots in slot order. OnCustomSpawnInit must run first, since it
 * creates the slots that TrySpawnUnit and RemoveUnit use. When the platoon has a stack, each spawn
 * first takes a unit from it.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonUnitManager : PlatoonBaseClass
    {
        public List<UnitCore> units;
        List<UnitSlot> unitSlots;
        
        public int maxUnitCount;

        public int unitCount => units.Count;

        /// <summary>
        /// Gives the position in units, not the slot index. With slots 0 and 2 filled, the unit in
        /// slot 2 is at index 1.
        /// </summary>
        public int IndexOf(UnitCore unit)
        {
            return units.FindIndex((ul) => ul.unit == unit);
        }

        private class UnitSlot
        {
            public bool isOpen;
            public UnitCore unit;

            public UnitSlot()
            {
                isOpen = true;
                unit = null;
            }
        }

        public void OnCustomSpawnInit(int unitCount, ePltMode mode)
        {
            unitSlots = new List<UnitSlot>();
            for (int i = 0; i < maxUnitCount; i++)
            {
                unitSlots.Add(new UnitSlot());
            }
            
            units = new List<UnitCore>();
            // Spawns into slots 0, 1, 2 and so on. If the stack runs out, the loop stops early and
            // the platoon starts with fewer units.
            for (int i = 0; i < unitCount; i++)
            {
                if (platoon.stack != null)
                {
                    var unstackSuccessful = platoon.stack.TryTakeUnit();

                    if (!unstackSuccessful) break;
                }

                SpawnUnit(i, mode);
            }
        }

        public bool TrySpawnUnit()
        {
            // Checks against platoon.maxUnitCount, not this component's maxUnitCount field.
            if (unitCount >= platoon.maxUnitCount)
            {
                return false;
            }

            if (platoon.stack != null)
            {
                var unstackSuccessful = platoon.stack.TryTakeUnit();

                if (!unstackSuccessful) return false;
            }

            // Uses the first open slot, so a gap left by a removal is refilled first. If slot 1 of
            // 0–3 was freed, the new unit is named "1" and takes formation point 1.
            var id = unitSlots.FindIndex((u) => u.isOpen);
            SpawnUnit(id, mode.currentMode);

            return true;
        }

        UnitCore SpawnUnit(int id, ePltMode mode)
        {
            var unitName = id.ToString();

            var formPoint = anchor.GetFormationPoint(id);
            var constructor = new UnitConstructor(platoon, parameters.unitParameters, mode);
            var u = constructor.MakeUnit(unitName, formPoint.position, rotationY, transform, id);

            unitSlots[id].unit = u;
            unitSlots[id].isOpen = false;

            // units is rebuilt before FinalizeInit and OnUnitAdded, so both run with the new unit
            // already listed.
            UpdateUnitList();

            constructor.FinalizeInit(u);
            events.OnUnitAdded(u);

            return u;
        }

        public void RemoveUnit(UnitCore unit)
        {
            // A null unit throws. A unit that is not in any slot is ignored.
            if (NullChecks.IsNull(unit)) throw new Exception("Trying to remove a non-existant unit");

            var id = unitSlots.FindIndex((u) => u.unit == unit);

            if (id == -1) return;

            // Only frees the slot and rebuilds the list; this method raises no event.
            unitSlots[id].unit = null;
            unitSlots[id].isOpen = true;

            UpdateUnitList();
        }

        void UpdateUnitList()
        {
            units = unitSlots
                .Where((ul) => !ul.isOpen)
                .Select((ul) => ul.unit)
                .ToList();
        }
    }
}

/*
 * Supplies per-instance shading data for a unit's parts. Init computes the values that do not
 * change: tactical number digits from the callsign, decal and camo slice indices from
 * PlatoonTextureArrayManager, and the commander outline colour. AddMPIAInstanceData then writes
 * those together with live speed and damage into the next slot of the array on each draw. Init
 * must run before any draw, and only after the texture arrays exist, since each index lookup
 * throws for an unknown texture.
 */
using System;
using UnityEngine;

using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments.InstancedDrawers
{
    public class UnitMPIUpdater : MonoBehaviour, IMPIUpdater
    {
        CamoParameters camoParams;
        DecalParameters decalParams;
        PlatoonCore platoon;
        PlatoonSAMovementController pltMover;
        PlatoonHealth health;

        /// <summary>
        /// Slice indices into the global texture arrays, fixed at Init.
        /// </summary>
        int regDecalID;
        int natDecalID;
        int natAirDecalID;
        int tacDecalType;
        Vector4 tacIconArray;
        int tacNumLength;

        int clutterVariants;
        int camoID;
        int overpaintID;

        Vector4 outlineCmdr;
        Vector4 camoBaseColorAsVector;
        int natDecalFacing;

        public void Init(UnitCore unit)
        {
            this.platoon = unit.platoon;
            this.camoParams = unit.platoon.camoParams;
            this.decalParams = unit.platoon.decalParams;

            var land = unit.platoon.parameters.unitParameters.visualRig as UnitLandMPSVisualRig;
            // Rigs other than UnitLandMPSVisualRig get zero clutter variants.
            this.clutterVariants = (land == null) ?  0 : land.clutterVariantsCount;

            pltMover = platoon.movement;
            health = platoon.health;


            // Callsign digits, e.g. callsign 27 and unit index 3: first = max(1, floor(2.7)) = 2,
            // second = max(1, 7) = 7, third = floor(repeat(30, 10)) = 0. A zero first or second
            // digit is raised to 1; the third can be 0.
            int first = Mathf.Max(1, Mathf.FloorToInt(platoon.callsignID / 10f));
            float second = Mathf.Max(1, Mathf.Repeat(platoon.callsignID, 10));
            int third = Mathf.FloorToInt(Mathf.Repeat(platoon.callsignID + platoon.units.IndexOf(unit), 10));

            tacNumLength = decalParams.tacNumLength;
            // A two-digit number uses second and third; unused slots get random integers from 1 to
            // 8, since Random.Range with ints excludes the upper bound.
            if (tacNumLength == 2)
                tacIconArray = new Vector4(second, third, UnityEngine.Random.Range(1, 9), UnityEngine.Random.Range(1, 9));
            else
                tacIconArray = new Vector4(first, second, third, UnityEngine.Random.Range(1, 9));


            tacDecalType = (int)decalParams.tacDecalType;
            // Each lookup throws if the texture is missing from the manager's lists.
            regDecalID = PlatoonTextureArrayManager.active.GetRegDecalIndex(decalParams.regDecal);
            natDecalID = PlatoonTextureArrayManager.active.GetNatDecalIndex(decalParams.natDecal);
            natAirDecalID = PlatoonTextureArrayManager.active.GetNatAirDecalIndex(decalParams.natAirDecal);

            camoID = PlatoonTextureArrayManager.active.GetCamoIndex(camoParams.camoPattern);
            overpaintID = PlatoonTextureArrayManager.active.GetOverpaintIndex(camoParams.overpaint);
            // Commander colour with alpha set to 0.75.
            outlineCmdr = platoon.commander.color._SwitchAlpha(0.75f);
            camoBaseColorAsVector = camoParams.camoBaseColor.ToVector();

            natDecalFacing = decalParams.FaceNatDecalForward ? 1 : 0;
        }

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            // A different array type leaves unitMPIA null and throws on the next line.
            var unitMPIA = mpia as UnitMaterialPropertyItemArray;
            var index = unitMPIA.mpiCount;

            // Checked against the array's capacity before writing into the next slot.
            if(unitMPIA.properties.Length <= index)
                throw new UnityException($"MPIAException: Out of bounds instance data for MPIA Length {unitMPIA.properties.Length}");

            var properties = new UnitMaterialPropertyItemArray.UnitProperties();

            // A finished mover reports zero speed regardless of its cached value.
            properties.speed = pltMover.cachedMoverDone?  0f : pltMover.cachedActualSpeed;
            properties.deadVal = 0f; //will always be 0 if culler culls dead units
            properties.outlineColor = outlineCmdr;

            properties.tacNumber = tacIconArray;
            properties.tacDecalType = tacDecalType;
            properties.regDecal = regDecalID;
            properties.natDecal = natDecalID;
            properties.natAirDecal = natAirDecalID;
            properties.tacNumLength = tacNumLength;
            properties.natDecalFacing = natDecalFacing;
            
            properties.camoMapID = camoID;
            properties.camoMapST = camoParams.camoTiling;
            properties.camoBaseColor = camoBaseColorAsVector;

            properties.overpaintID = overpaintID;
            properties.overpaintST = camoParams.overpaintTiling;
            // Example: 25% health left gives a damage value of 0.75.
            properties.dmgValue = 1f - health.cachedRelHP; // 100% health = 1 true = burn is 0, 0 health is 0% true = burn is 100%
            properties.clutterVariants = clutterVariants;

            unitMPIA.properties[index] = properties;
            // Advances the count so the next call writes the next slot.
            unitMPIA.Increment();
        }
    }
}

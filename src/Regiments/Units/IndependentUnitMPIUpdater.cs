/*
 * Supplies per-instance shader data for a unit drawn on its own. Init must run first: it resolves
 * decal, camo and overpaint assets to texture-array indices, caches the colour and facing, and
 * rolls a random tactical number once. Each AddMPIAInstanceData call writes one record at the
 * array's current count and advances it, so the same tactical number appears in every frame's
 * data.
 */
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments.Units
{
    public class IndependentUnitMPIUpdater : MonoBehaviour, IMPIUpdater
    {
        CamoParameters camoParams;
        DecalParameters decalParams;

        int regDecalID;
        int natDecalID;
        int natAirDecalID;
        int tacDecalType;
        Vector4 tacIconArray;
        int tacNumLength;

        int camoID;

        int overpaintID;

        int clutterVariants = 0;

        Vector4 camoBaseColorAsVector;

        int natDecalFacing;

        public void Init(UnitVisualRigBase visualRig, CamoParameters camoParams, DecalParameters decalParams)
        {
            this.camoParams = camoParams;
            this.decalParams = decalParams;

            // The first three values are 1 to 8 and the last is 0 to 8, because the integer Range
            // excludes its maximum; for example (3, 7, 1, 0).
            tacIconArray = new Vector4(Random.Range(1, 9), Random.Range(1, 9), Random.Range(1, 9), Random.Range(0, 9));
            tacNumLength = decalParams.tacNumLength;
            tacDecalType = (int)decalParams.tacDecalType;

            regDecalID = PlatoonTextureArrayManager.active.GetRegDecalIndex(decalParams.regDecal);
            natDecalID = PlatoonTextureArrayManager.active.GetNatDecalIndex(decalParams.natDecal);
            natAirDecalID = PlatoonTextureArrayManager.active.GetNatAirDecalIndex(decalParams.natAirDecal);

            camoID = PlatoonTextureArrayManager.active.GetCamoIndex(this.camoParams.camoPattern);
            overpaintID = PlatoonTextureArrayManager.active.GetOverpaintIndex(this.camoParams.overpaint);

            camoBaseColorAsVector = this.camoParams.camoBaseColor.ToVector();

            // Converted from a bool to 1 or 0 so it can be stored in an int field of the record.
            natDecalFacing = this.decalParams.FaceNatDecalForward ? 1 : 0;

            var landVis = visualRig as UnitLandMPSVisualRig;
            // Only land visual rigs report clutter variants; any other rig type gets 0.
            clutterVariants = landVis == null ? 0 : landVis.clutterVariantsCount;
        }

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            UnitMaterialPropertyItemArray cMPIA = mpia as UnitMaterialPropertyItemArray;

            // A null argument or a wrong array type throws ArgumentException.
            if (!(mpia is UnitMaterialPropertyItemArray))
            {
                throw new System.ArgumentException("InstancedDraw Exception: MPIA type is incompatible with updater");
            }

            // Writes to the slot at the current count; Increment then advances the count.
            int instanceID = cMPIA.mpiCount;

            UnitMaterialPropertyItemArray.UnitProperties mp = default;

            mp.speed = 0f;

            // deadVal 0 marks a living unit, and the outline is cleared to transparent.
            mp.deadVal = 0f;

            mp.outlineColor = Color.clear;

            mp.tacNumber = tacIconArray;
            mp.tacDecalType = tacDecalType;
            mp.regDecal = regDecalID;
            mp.natDecal = natDecalID;
            mp.natAirDecal = natAirDecalID;
            mp.tacNumLength = tacNumLength;
            mp.natDecalFacing = natDecalFacing;

            mp.camoMapID = camoID;
            mp.camoMapST = camoParams.camoTiling;
            mp.camoBaseColor = camoBaseColorAsVector;

            mp.overpaintID = overpaintID;
            mp.overpaintST = camoParams.overpaintTiling;

            mp.clutterVariants = clutterVariants;

            cMPIA.properties[instanceID] = mp;

            cMPIA.Increment();
        }
    }
}

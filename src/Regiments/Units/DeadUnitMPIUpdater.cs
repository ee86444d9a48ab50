/*
 * Supplies per-instance shader data for a dead unit. Init must run first: it turns the camo
 * pattern and overpaint into texture-array indices and caches the base colour. Each
 * AddMPIAInstanceData call writes one record at the array's current count and then advances that
 * count.
 */
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;

namespace meldefen.Regiments.Units
{
    public class DeadUnitMPIUpdater : MonoBehaviour, IMPIUpdater
    {
        CamoParameters camoParams;

        int camoID;
        Vector4 camoBaseColor;

        int overpaintID;

        public void Init(CamoParameters camoParams)
        {
            this.camoParams = camoParams;

            camoID = PlatoonTextureArrayManager.active.GetCamoIndex(this.camoParams.camoPattern);
            camoBaseColor = this.camoParams.camoBaseColor.ToVector();

            overpaintID = PlatoonTextureArrayManager.active.GetOverpaintIndex(this.camoParams.overpaint);
        }

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            UnitMaterialPropertyItemArray cMPIA = mpia as UnitMaterialPropertyItemArray;

            // A null argument or an array of another type fails this check and throws
            // ArgumentException.
            if (!(mpia is UnitMaterialPropertyItemArray))
            {
                throw new System.ArgumentException("InstancedDraw Exception: MPIA type is incompatible with updater");
            }

            // The current count is the next free slot; Increment after the write moves it on.
            int instanceID = cMPIA.mpiCount;

            // Starting from default leaves every field not set below at zero.
            UnitMaterialPropertyItemArray.UnitProperties mp = default;

            // deadVal and fadeVal are both 1 here, while the living-unit updater writes 0 to
            // deadVal.
            mp.deadVal = 1f;

            mp.fadeVal = 1f;

            mp.camoMapID = camoID;
            mp.camoMapST = camoParams.camoTiling;
            mp.camoBaseColor = camoBaseColor;

            mp.overpaintID = overpaintID;
            mp.overpaintST = camoParams.overpaintTiling;

            cMPIA.properties[instanceID] = mp;

            cMPIA.Increment();
        }
    }
}

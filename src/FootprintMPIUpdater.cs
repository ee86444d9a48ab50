using System;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.InstancedDrawers
{
    public class FootprintMPIUpdater : IMPIUpdater
    {
        private PlatoonCore platoon;

        public FootprintMPIUpdater(PlatoonCore platoon)
        {
            this.platoon = platoon;
        }

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            if (!(mpia is PlatoonMaterialPropertyItemArray platoonMaterialPropertyItemArray))
            {
                throw new ArgumentException(
                    "InstancedDraw Exception: MPIA type is incompatible with updater"
                );
            }
            int mpiCount = platoonMaterialPropertyItemArray.mpiCount;
            int trenchType = 0;
            int terrType = 0;
            if (platoon.mobility.isInCover)
            {
                if (platoon.modifiers.IsAffectActive(eAffectType.Affect_InForestTerrain))
                {
                    terrType = 1;
                }
                else if (platoon.modifiers.IsAffectActive(eAffectType.Affect_InUrbanTerrain))
                {
                    terrType = 2;
                }
            }
            if (platoon.trench.state == eTrenchState.Prepared)
            {
                trenchType = 2;
            }
            else if (platoon.trench.state == eTrenchState.Hasty)
            {
                trenchType = 1;
            }
            PlatoonMaterialPropertyItemArray.PlatoonProperties platoonProperties =
                new PlatoonMaterialPropertyItemArray.PlatoonProperties
                {
                    terrType = terrType,
                    trenchType = trenchType,
                    footColor = platoon.commander.color,
                };
            if (platoon.isSlave && platoon.coyLeader.isSelected)
            {
                platoonProperties.isSelected = 2f;
            }
            else if (platoon.isSelected)
            {
                platoonProperties.isSelected = 1f;
            }
            else
            {
                platoonProperties.isSelected = 0f;
            }
            platoonMaterialPropertyItemArray.properties[mpiCount] = platoonProperties;
            platoonMaterialPropertyItemArray.Increment();
        }
    }
}

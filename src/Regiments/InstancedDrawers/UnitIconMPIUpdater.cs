/*
 * Supplies per-instance icon data for a platoon's units. Each call writes one entry with colour,
 * icon type and selection flag into the next free slot of a UnitMaterialPropertyItemArray and
 * advances its count. Colour starts from the commander colour, brightened when selected, dimmed
 * otherwise, and desaturated further while retreating.
 */
using System;
using UnityEngine;

using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.InstancedDrawers
{
    public class UnitIconMPIUpdater : IMPIUpdater
    {
        PlatoonCore platoon;

        public UnitIconMPIUpdater(PlatoonCore platoon)
        {
            this.platoon = platoon;
        }

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            var unitMPIA = mpia as UnitMaterialPropertyItemArray;
            // Any other array type is rejected here rather than failing later.
            if (unitMPIA == null) throw new ArgumentException($"InstancedDraw Exception: MPIA type is incompatible with updater");

            // Writes at the array's current count; no capacity check is done here.
            var index = unitMPIA.mpiCount;

            // Scales all channels: 1.2 when selected, 0.55 otherwise.
            var color = platoon.isSelected ? (platoon.commander.color * 1.2f) : (platoon.commander.color * 0.55f);
            color = platoon.isRetreating ? ReduceSaturation(color) : color;

            // Icon type precedence: helicopter gives 3, then dismount-only gives 2, then the
            // platoon mode decides.
            int iconType = 0;
            if (platoon.parameters.isHelicopter)
                iconType = 3;
            else if (platoon.parameters.isOnlyDismounts)
                iconType = 2;
            else
            {
                switch (platoon.mode.currentMode)
                {
                    case ePltMode.Standard: iconType = 0; break;
                    case ePltMode.Special: iconType = 1; break;
                    // Modes other than Standard and Special keep type 0.
                    default: break;
                }
            }

            var properties = new UnitMaterialPropertyItemArray.UnitProperties();
            properties.iconType = iconType;
            properties.iconColor = color;
            properties.isSelected = platoon.isSelected ? 1 : 0;

            unitMPIA.properties[index] = properties;
            unitMPIA.Increment();
        }

        Color ReduceSaturation(Color color)
        {
            Color.RGBToHSV(color, out float H, out float S, out float V);
            // Halves nothing but cuts saturation to 40% and value to 80%: S 0.5, V 1 becomes S
            // 0.2, V 0.8.
            return Color.HSVToRGB(H, S * 0.4f, V * 0.8f);
        }
    }
}

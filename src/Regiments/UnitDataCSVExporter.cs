/*
 * Editor tool whose inspector buttons log CSV text to the console. PrintArmor writes one row per
 * land unit, giving its localized short name and armor values for turret, turret against HEAT,
 * hull, hull against HEAT, side and rear. PrintAP filters the warhead list down to armor-piercing
 * warheads and reads their AP value, HEAT flag and name.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

using meldefen.Regiments.Units;
using meldefen.Localization;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Projectiles.Warheads;

namespace meldefen.Regiments
{
    public class UnitDataCSVExporter : MonoBehaviour
    {
        public List<UnitParameters> unitParameters;
        public List<AbstractWarhead> warheads;

        [Button]
        private void PrintArmor()
        {
            string csv = "";

            csv += "name,tur,tur-HEAT,hull,hull-HEAT,side,rear \n";

            for (int j = 0; j < unitParameters.Count; j++)
            {
                UnitParameters unit = unitParameters[j];

                // Only land units are exported.
                if (unit.unitArchetype != UnitParameters.eUnitArchetype.Land) { continue; }

                UnitArmorRig armor = unit.armorRig;
                // The row label is the localized short name, not the asset name, so it depends on
                // the active language.
                string shortName = LocalizationManager.GetString(unit.description.GetGameShortLocID());

                bool tur = armor.hasDefinedTurret;
                bool sepHEAT = armor.sepHeatValues;
                if (tur)
                {
                    // When the rig has no separate HEAT values, the plain value is repeated in the
                    // HEAT column so every row keeps seven cells.
                    csv += string.Format("{0},{1},{2},{3},{4},{5},{6}\n",
                        shortName,
                        armor.frontTurret,
                        sepHEAT ? armor.frontTurretHEAT : armor.frontTurret,
                        armor.frontHull,
                        sepHEAT ? armor.frontHullHEAT : armor.frontHull,
                        armor.sideHull,
                        armor.rear);
                }
                else
                {
                    // Without a defined turret, the front hull values also fill the turret
                    // columns.
                    csv += string.Format("{0},{1},{2},{3},{4},{5},{6}\n",
                        shortName,
                        armor.frontHull,
                        sepHEAT ? armor.frontHullHEAT : armor.frontHull,
                        armor.frontHull,
                        sepHEAT ? armor.frontHullHEAT : armor.frontHull,
                        armor.sideHull,
                        armor.rear);
                }
            }

            Debug.Log(csv);
        }

        [Button]
        private void PrintAP()
        {
            string csv = "";

            csv += "name,AP,Damage,isHEAT \n";

            for (int j = 0; j < warheads.Count; j++)
            {
                // The as cast gives null for any warhead that is not an APWarhead, and those are
                // skipped.
                APWarhead wh = warheads[j] as APWarhead;
                if (wh == null) { continue; }

                float ap = wh.APValue;
                bool isHEAT = wh.isHeat;
                string name = wh.name;
            }

            Debug.Log(csv);
        }
    }
}

/*
 * Fills a specification sheet from unit or platoon parameters, covering speed, front and turret
 * armor as colored KE/HEAT pairs, side and rear armor, ammo, health, vision, night vision,
 * stealth, command range and countermeasure labels. The PlatoonParameters overload first fills
 * everything from the platoon's unit parameters. It then overwrites ammo, vision and stealth where
 * the platoon overrides them.
 */
using UnityEngine;
using TMPro;
using meldefen.Localization;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.GUI
{
    public class UnitSpecifications : MonoBehaviour
    {
        public Color keArmorColor;
        public Color heatArmorColor;

        [SerializeField]
        TextMeshProUGUI maxSpeed;
        [SerializeField]
        TextMeshProUGUI frontArmor;
        [SerializeField]
        TextMeshProUGUI turretArmor;
        [SerializeField]
        TextMeshProUGUI sideArmor;
        [SerializeField]
        TextMeshProUGUI rearArmor;


        [SerializeField]
        TextMeshProUGUI healthPoints;
        [SerializeField]
        TextMeshProUGUI ammoUnits;
        [SerializeField]
        TextMeshProUGUI vision;
        [SerializeField]
        TextMeshProUGUI nightVision;
        [SerializeField]
        TextMeshProUGUI stealthMod;
        [SerializeField]
        TextMeshProUGUI cmdRange;
        [SerializeField]
        GameObject cmdLabel;
        [SerializeField]
        GameObject ircmLabel;
        [SerializeField]
        GameObject smokeGrenLabel;
        /// <summary>
        /// When set, a unit with a command radius hides the IR countermeasure label even if it has
        /// countermeasures.
        /// </summary>
        [SerializeField]
        bool DisableIRCmLineWhenCommandRange;


        public void SetSpecs(PlatoonParameters pltParams)
        {
            // This must run first: the override branches below replace values it has just written,
            // and reversing the order would let the unit values win.
            SetSpecs(pltParams.unitParameters);

            if(pltParams.overrideAmmo)
            {
                // Zero ammo is shown as "-" rather than 0.
                ammoUnits.text = pltParams.altAmmoPerUnit == 0 ? "-" : pltParams.altAmmoPerUnit.ToString();
            }

            if(pltParams.overrideSensors)
            {
                vision.text = pltParams.altSensors.displayVisionRange.ToString() + LocalizationManager.GetString(" ", "LS_Measure_m");
            }

            if(pltParams.overrideStealth)
            {
                stealthMod.text = pltParams.altStealthMod.ToString("0");
            }
        }

        public void SetSpecs(UnitParameters parameters)
        {
            maxSpeed.text = parameters.movementRig.maxSpeedKmH.ToString() + LocalizationManager.GetString(" ", "LS_Measure_KmH");

            UnitArmorRig ar = parameters.armorRig;

            // Without separate HEAT values, the KE figure is shown twice, once in each color.
            if(ar.sepHeatValues)
            {
                frontArmor.text = GetArmorString(ar.frontHull, keArmorColor) 
                    + " / " 
                    + GetArmorString(ar.frontHullHEAT, heatArmorColor);
            }
            else
            {
                frontArmor.text = GetArmorString(ar.frontHull, keArmorColor)
                    + " / "
                    + GetArmorString(ar.frontHull, heatArmorColor);
            }
            
            // Units without a defined turret show "---" in the turret field.
            if(ar.hasDefinedTurret)
            {
                if (ar.sepHeatValues)
                {
                    turretArmor.text = GetArmorString(ar.frontTurret, keArmorColor)
                        + " / "
                        + GetArmorString(ar.frontTurretHEAT, heatArmorColor);
                }
                else
                {
                    turretArmor.text = GetArmorString(ar.frontTurret, keArmorColor)
                        + " / "
                        + GetArmorString(ar.frontTurret, heatArmorColor);
                }
            }
            else
            {
                turretArmor.text = "---";
            }

            sideArmor.text = ar.sideHull.ToString();
            rearArmor.text = ar.rear.ToString();

            ammoUnits.text = parameters.mainAmmoCountPerUnit == 0 ? "-" : parameters.mainAmmoCountPerUnit.ToString();
            // Health adds a quarter of the buffer, rounded, to the per-unit HP; for example, 10 HP
            // with a buffer of 5 gives 10 + Round(1.25) = 11.
            healthPoints.text = (parameters.healthParams.HPPerUnit + Mathf.Round(parameters.healthParams.BufferHP/4f)).ToString();
            vision.text = parameters.commonSensor.displayVisionRange.ToString() + LocalizationManager.GetString(" ", "LS_Measure_m");
            nightVision.text = LocalizationManager.GetString(GetNVLocID(parameters.nightVision));
            stealthMod.text = parameters.stealtMod.ToString("0");

            // The IR countermeasure and smoke grenade labels exclude each other: smoke shows only
            // when there are no countermeasure params but a retreat effect exists, and with
            // neither, both are hidden.
            ircmLabel.SetActiveLazy(parameters.CMParams != null);
            smokeGrenLabel.SetActiveLazy(parameters.CMParams == null && parameters.retreatEffect != null);

            // The command range line is optional; without the cmdRange field this block is
            // skipped, so cmdLabel is not touched either.
            if (cmdRange != null)
            {
                // The range shown is HQRadius times four, rounded, so a radius of 12.5 shows 50;
                // the label is active only for a positive radius.
                cmdRange.text = Mathf.Round(parameters.HQRadius*4f).ToString() + LocalizationManager.GetString(" ", "LS_Measure_m");
                cmdLabel.SetActive(parameters.HQRadius>0f);

                if(DisableIRCmLineWhenCommandRange && parameters.HQRadius>0f)
                {
                    // This overrides the SetActiveLazy call above for units that have a command
                    // radius.
                    ircmLabel.SetActive(false);
                }
            }
        }

        string GetArmorString(int value, Color color)
        {
            return value.ToString().TagColor(color).PadLeft(2);
        }

        string GetNVLocID(eNightVision nightVision)
        {
            switch (nightVision)
            {
                case eNightVision.None:
                    return "LS_NVType_None";

                case eNightVision.Basic:
                    return "LS_NVType_Basic";

                case eNightVision.Advanced:
                    return "LS_NVType_Advanced";

                case eNightVision.Thermal:
                    return "LS_NVType_Thermal";


                default:
                    // Night vision values outside the four listed cases throw ArgumentException.
                    throw new System.ArgumentException();
            }
        }
    }
}

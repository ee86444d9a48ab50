/*
 * Fills one weapon row of the platoon tooltip. The row holds the localized weapon name, a
 * secondary name in parentheses when one is set, and a data row built from the projectile prefab's
 * values and warheads.
 */
using meldefen.Localization;
using meldefen.Regiments.Projectiles.Warheads;
using UnityEngine;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class TooltipWeaponRecord : MonoBehaviour
    {
        public TMPro.TextMeshProUGUI weaponName;
        public TMPro.TextMeshProUGUI dataRow;

        public void SetWeapon(WeaponData weaponData)
        {
            ProjectileCore projCore = weaponData.projectilePrefab.GetComponent<ProjectileCore>();

            weaponName.text = LocalizationManager.GetString(weaponData.locID);
            if (!weaponData.secondarylocID.IsNullOrEmpty())
                weaponName.text += "  " + LocalizationManager.GetString(weaponData.secondarylocID).Parentheses();

            // Example: a max range of 1200 and accuracy of 60 on a direct warhead give "1200", the
            // LS_Measure_m text, two spaces and then "[60%] ".
            dataRow.text = projCore.values.displayMaxRange.ToString("0") + LocalizationManager.GetString("LS_Measure_m") + "  ";
            // Each check below is independent, so several tags can be appended in this order, each
            // one ending with a space.
            if (projCore.warheads.hardWarhead is DirectWarhead)
                dataRow.text += $"[{projCore.values.accuracy}%] ";
            if (projCore.warheads.hardWarhead is APWarhead APW)
            {
                var APType = LocalizationManager.GetString(APW.APtypeLocID);
                dataRow.text += $"[{APType} {APW.APValue}] ";
            }
            // The target-type checks add labels for indirect fire and for low and high anti-air.
            if (projCore.warheads.viableAgainst(eTargetType.ArtyTarget))
            {
                dataRow.text += LocalizationManager.GetString("LS_Weapon_Indirect") + " ";
            }
            if (projCore.warheads.viableAgainst(eTargetType.Helo))
            {
                dataRow.text += LocalizationManager.GetString("LS_Weapon_AntiAir_Low") + " ";
            }
            if (projCore.warheads.viableAgainst(eTargetType.Aircraft))
            {
                dataRow.text += LocalizationManager.GetString("LS_Weapon_AntiAir_High") + " ";
            }
        }
    }
}

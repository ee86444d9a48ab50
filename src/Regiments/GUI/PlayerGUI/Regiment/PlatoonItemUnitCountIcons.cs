/*
 * Shows a platoon item's size either as a single company icon or as a row of unit icons, one lit
 * per unit. The unit icons are tinted when the platoon is not at full strength.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemUnitCountIcons : MonoBehaviour
    {
        public Color nonFullPltTint;

        public GameObject coyIcon;

        [SerializeField]
        GameObject[] iconGOs;

        [SerializeField]
        Image[] icons;

        public Transform countFolder;

        //---

        public void SetCompany()
        {
            coyIcon.SetActive(true);

            for (var i = 0; i < iconGOs.Length; ++i)
            {
                iconGOs[i].SetActive(false);
            }
        }

        /// <summary>
        /// Icon i is lit when i &lt; unitCount. With five icons and a count of 3, icons 0 to 2
        /// show; a larger count shows all and zero or less shows none. The icons array must be at
        /// least as long as iconGOs.
        /// </summary>
        public void SetCount(int unitCount, bool isNotFull = false)
        {
            coyIcon.SetActive(false);

            for (var i = 0; i < iconGOs.Length; ++i)
            {
                iconGOs[i].SetActive(i < unitCount);

                if (isNotFull)
                {
                    icons[i].color = nonFullPltTint;
                }
                else
                {
                    icons[i].color = Color.white;
                }
            }
        }

        public void SetCount(bool isCompany, int unitCount, bool isNotFull = false)
        {
            if (isCompany)
            {
                SetCompany();
            }
            else
            {
                SetCount(unitCount, isNotFull);
            }
        }

        public void Hide()
        {
            // Hiding means no company icon and zero lit unit icons, with the tint reset to white.
            SetCount(false, 0);
        }
    }
}

/*
 * Builds one icon per countermeasure discharge of the platoon's unit, then each frame colours the
 * icons from the ECM module's dischargeCount.
 */
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.Platoons.Modules;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltLabelCMCounter : WorldUIModulePlatoonLinked
    {
        public GameObject iconPrefab;

        private Image[] icons;

        private int cmMaxCount;
        private PlatoonECMModule ecmModule;

        public Color activeColor;
        public Color inactiveColor;


        protected override void OnEnable()
        {
            base.OnEnable();

            // Old icons are removed first, so re-enabling rebuilds the row instead of adding to
            // it.
            TransformExtensions.ClearChildren(transform);

            // Units without CMParams get an empty row.
            if (NullChecks.isNull(platoon.parameters.unitParameters.CMParams))
            {
                return;
            }

            ecmModule = platoon.GetComponentInChildren<PlatoonECMModule>();
            cmMaxCount = platoon.parameters.unitParameters.CMParams.dischargeCMCount;

            icons = new Image[cmMaxCount];

            for (int i = 0; i < cmMaxCount; i++)
            {
                GameObject icon = Instantiate<GameObject>(iconPrefab, transform);
                icons[i] = icon.GetComponent<Image>();
            }
        }

        private void Update()
        {
            for (int i = 0; i < cmMaxCount; i++)
            {
                // Example: with 3 icons and dischargeCount 1, icon 0 is active and icons 1 and 2
                // are inactive.
                bool activeIcon = i < ecmModule.dischargeCount;

                icons[i].color = activeIcon ? activeColor : inactiveColor;
            }
        }
    }
}

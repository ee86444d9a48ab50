/*
 * Draws an IMGUI panel of a platoon's live state while isShowing is set: unit count, HP,
 * suppression, XP, active affects, all modifier values, spotted state, speed, ammo and AI
 * commands. On Start it can also spawn a debug prefab that follows the platoon's mover and is left
 * inactive.
 */
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonDebug : PlatoonBaseClass
    {
        public GameObject debugPrefab;
        /// <summary>
        /// Set by ShowDebugInfo and cleared by HideDebugInfo. OnGUI draws nothing while this is
        /// false.
        /// </summary>
        public bool isShowing { get;  private set; }


        private bool show_pltAffects;
        private bool show_modifiers;
        private bool show_pltCmdStream;
        private bool show_visEntities;
        private IMGUIDrawer gui;

        public void AddDebugComponent()
        {
            // The prefab is placed 10 units above the platoon and made to track its mover. It is
            // deactivated right after setup.
            GameObject debugObject = Instantiate(debugPrefab, transform.position + (Vector3.up * 10f), transform.rotation);
            var mover = debugObject.AddComponent<MoverFollowingTransform>();
            mover.mover = platoon.movement.mover;
            debugObject.SetActive(false);
        }

        private void Start()
        {
            if (debugPrefab != null) AddDebugComponent();
            // The drawer is created here, and OnGUI depends on it.
            gui = new IMGUIDrawer(250, 0, 300);
        }
        private void OnGUI()
        {
            if (isShowing)
            {
                // The panel opened here is closed by FinalizePanel at the end of
                // DrawPlatoonDebugContents.
                gui.StartPanel();
                DrawPlatoonDebugContents();
                DrawPlatoonAttackDebugPanel();
            }
        }
        public void ShowDebugInfo()
        {
            isShowing = true;
        }
        public void HideDebugInfo()
        {
            isShowing = false;
            StopAllCoroutines();
        }
        private void DrawPlatoonDebugContents()
        {
            gui.DrawString("     " + platoon.name, false, true);
            gui.DrawString("Units:" + platoon.unitCount.ToString() + "/" + platoon.maxUnitCount.ToString(), false, true);
            gui.DrawString(" HP: " + health.currentHP.ToString() + " / " + health.maxHPTotal.ToString(), false, true);
            // Relative suppression is multiplied by 300 for display.
            gui.DrawString(" Suppression: " + (suppression.relativeSuppression * 300f).ToString(), false, true);
            gui.DrawString("XP: " + experience.XP.ToString() + " " + experience.XPLevel.ToString().Parentheses(), false, true);

            // Each toggle's state is kept in a field, so sections stay expanded across frames. A
            // toggle is drawn before its label.
            show_pltAffects = gui.DrawToggle(show_pltAffects, true);
            gui.DrawString("Active affects", false, true);
            if (show_pltAffects)
            {
                foreach(var affect in modifiers.affectRecords)
                {
                    gui.DrawString(affect.affect.affType.ToString(), false, true);
                }
            }
            show_modifiers = gui.DrawToggle(show_modifiers, true);
            gui.DrawString("Modifiers", false, true);
            if (show_modifiers)
            {
                // Every eModifierType value is listed and queried on each GUI pass.
                var modifierTypes = System.Enum.GetValues(typeof(eModifierType));
                foreach (eModifierType type in modifierTypes)
                {
                    var mod = modifiers.GetModifierValue(type);
                    gui.DrawString(type.ToString() + ": " + mod.ToString(), false, true);
                }
            }

            show_visEntities = gui.DrawToggle(show_visEntities, true);
            gui.DrawString("Platoon Sensor", false, true);
            if (status.spottedStatus.isActive)
            {
                gui.DrawString("---Spotted. " + status.spottedStatus.remainingTime.ToString() + " seconds left", false, true);
            }
            else
            {
                gui.DrawString("---Not spotted", false, true);
            }
            gui.DrawString("---Speed:" + movement.mover.actualSpeed.ToString("0.00") + "/" + movement.mover.maxSpeed.ToString("0.00"), false, true);

            gui.DrawString("Platoon Ammo Level: " + ammo.ammo01.ToString(), false, true);

            show_pltCmdStream = gui.DrawToggle(show_pltCmdStream, true);
            gui.DrawString("AI State", false, true);
            if (show_pltCmdStream)
            {
                foreach (var command in platoon.ai.GetCommandDebugInfo())
                {
                    gui.DrawString(command, false, true);
                }
            }
            gui.FinalizePanel();
        }
        private void DrawPlatoonAttackDebugPanel()
        {
        }
    }
}

/*
 * IMGUI debug panels for the cine camera. They are shown only in Cine mode and toggled with G. The
 * left panel edits the controller's follow mode, follow offset and follow target, and the right
 * panel edits the look mode, look offsets, look target and the free-look speed multiplier. Targets
 * are written straight into CineCameraController fields through ref parameters, so changes apply
 * on the controller's next LateUpdate. While a panel is shown the game is paused and the cursor is
 * shown with input allowed; hiding the panels reverses this, and leaving Cine mode restores the
 * cursor, input and pause state.
 */
using System.Collections.Generic;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    public class CineCameraDebugGUI : SceneBehaviour
    {
        /// <summary>
        /// One drawer for the follow panel and one for the look panel.
        /// </summary>
        IMGUIDrawer guiA;
        IMGUIDrawer guiB;
        CineCameraController cineC;
        CineCameraInput cineInput;
        /// <summary>
        /// Each panel keeps its own browsed commander, so follow and look targets can come from
        /// different commanders.
        /// </summary>
        Commander displayedCmdrFollow;
        Commander displayedCmdrLookAt;

        bool drawGUI;

        protected override void Awake()
        {
            base.Awake();
            guiA = new IMGUIDrawer(900f, 50f , 300f);
            guiB = new IMGUIDrawer(1200f,50f , 300f);
            drawGUI = false;
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            cineC = CineCameraController.active;
            cineInput = CineCameraInput.active;
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            if (CameraControlManager.active.currentMode != eCamControlMode.Cine)
            {
                // Only undoes the panel's effects if the panel was open when Cine mode was left;
                // the cursor is shown, input is allowed and the game is unpaused.
                if (drawGUI)
                {
                    RENDERINGOVERRIDES.FORCE_HIDE_SYSCURSOR = false;
                    Cursor.visible = true;
                    InputStateController.active.AllowInput();
                    PauseManager.active.Unpause(false);
                    drawGUI = false;
                }
                return;
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                drawGUI = !drawGUI;
                if (drawGUI)
                {
                    RENDERINGOVERRIDES.FORCE_HIDE_SYSCURSOR = false;
                    Cursor.visible = true;
                    InputStateController.active.AllowInput();
                    // Shows the panel: cursor visible, input allowed so the panel can be clicked,
                    // and the game paused.
                    PauseManager.active.Pause(false, true);
                }
                else
                {
                    // Hides the panel: the cursor is forced hidden, input is blocked and the game
                    // resumes.
                    RENDERINGOVERRIDES.FORCE_HIDE_SYSCURSOR = true;
                    Cursor.visible = false;
                    InputStateController.active.BlockInput();
                    PauseManager.active.Unpause(false);
                }
            }
            // While input is blocked, the pause hotkey is handled here so pause can still be
            // toggled.
            if (InputStateController.active.isInputDisabled && Input.GetKeyUp(SettingsManager.active.controlsSettings.Hotkey_Pause))
            {
                PauseManager.active.SwitchState();
            }
        }

        private void OnGUI()
        {
            if (!Application.isPlaying) return;
            if (CameraControlManager.active.currentMode != eCamControlMode.Cine) return;
            if (!drawGUI) return;
            DrawGUI_A();
            DrawGUI_B();
        }

        private void DrawGUI_A()
        {
            guiA.StartPanel();
            guiA.DrawString("Press G to hide this panel", false, true);
            DrawFollowControls();
            guiA.DrawString(" --------- ", false, true);
            guiA.FinalizePanel();
        }

        private void DrawGUI_B()
        {
            guiB.StartPanel();
            guiB.DrawString("Press G to hide this panel", false, true);
            DrawLookAtControls();
            guiB.FinalizePanel();
        }

        private void DrawFollowControls()
        {
            // The mode count comes from the enum's names, so the arrows cycle through every
            // defined follow mode with wrap-around.
            int modeCount = System.Enum.GetNames(typeof(CineCameraController.eFollowMode)).Length;
            if (guiA.DrawButton("  <<  ", true, false))
            {
                cineC.followMode = (CineCameraController.eFollowMode)CycDecrement((int)cineC.followMode, modeCount);
            }
            guiA.DrawString("Follow Mode: " + cineC.followMode.ToString(), true, false);
            if (guiA.DrawButton("  >>  ", true, true))
            {
                cineC.followMode = (CineCameraController.eFollowMode)CycIncrement((int)cineC.followMode, modeCount);
            }
            guiA.DrawString("Follow Offset: " + cineC.followOffset.ToString(), true, false);
            if (guiA.DrawButton("Clear", true, true))
            {
                // Resets the follow offset to 5 units straight up, the same value the Z key sets
                // in CineCameraInput.
                cineC.followOffset = Vector3.up * 5f;
            }
            switch (cineC.followMode)
            {
                case CineCameraController.eFollowMode.None:
                    break;
                case CineCameraController.eFollowMode.Platoon:
                    DrawPlatoonSelecton(guiA, ref cineC.followPlt, ref cineC.followUnitID, ref displayedCmdrFollow);
                    break;
                case CineCameraController.eFollowMode.AirUnit:
                    DrawAirUnitSelecton(guiA, ref cineC.followAir);
                    break;
                case CineCameraController.eFollowMode.FocusPoint:
                    DrawFocusPointSelection(guiA, ref cineC.followFocusPoint);
                    break;
            }
        }

        private void DrawLookAtControls()
        {
            int modeCount = System.Enum.GetNames(typeof(CineCameraController.eLookAtMode)).Length;
            if (guiB.DrawButton("  <<  ", true, false))
            {
                cineC.lookMode = (CineCameraController.eLookAtMode)CycDecrement((int)cineC.lookMode, modeCount);
            }
            guiB.DrawString("Look Mode: " + cineC.lookMode.ToString(), true, false);
            if (guiB.DrawButton("  >>  ", true, true))
            {
                cineC.lookMode = (CineCameraController.eLookAtMode)CycIncrement((int)cineC.lookMode, modeCount);
            }
            guiB.DrawString("Look Offset: " + cineC.lookOffset.ToString(), true, false);
            if (guiB.DrawButton("Clear", true, true))
            {
                cineC.lookOffset = Vector3.zero;
            }
            guiB.DrawString("LookAt Rot: " + cineC.lookRotOffset.eulerAngles.ToString(), true, false);
            if (guiB.DrawButton("Clear", true, true))
            {
                cineC.lookRotOffset = Quaternion.identity;
            }
            switch (cineC.lookMode)
            {
                case CineCameraController.eLookAtMode.Free:
                    // Every look mode shows the same speed multiplier slider, 0.01 to 2, which
                    // scales CineCameraInput's movement speed.
                    guiB.DrawString("FreeLook speed mult: " + cineInput.speedMult, false, true);
                    guiB.DrawSlider(ref cineInput.speedMult, 0.01f, 2f);
                    break;
                case CineCameraController.eLookAtMode.Platoon:
                    DrawPlatoonSelecton(guiB, ref cineC.lookPlt, ref cineC.lookUnitID, ref displayedCmdrLookAt);
                    guiB.DrawString("FreeLook speed mult: " + cineInput.speedMult, false, true);
                    guiB.DrawSlider(ref cineInput.speedMult, 0.01f, 2f);
                    break;
                case CineCameraController.eLookAtMode.AirUnit:
                    DrawAirUnitSelecton(guiB, ref cineC.lookAir);
                    guiB.DrawString("FreeLook speed mult: " + cineInput.speedMult, false, true);
                    guiB.DrawSlider(ref cineInput.speedMult, 0.01f, 2f);
                    break;
                case CineCameraController.eLookAtMode.FocusPoint:
                    DrawFocusPointSelection(guiB, ref cineC.lookFocusPoint);
                    guiB.DrawString("FreeLook speed mult: " + cineInput.speedMult, false, true);
                    guiB.DrawSlider(ref cineInput.speedMult, 0.01f, 2f);
                    break;
            }
        }

        /// <summary>
        /// Steps forward with wrap-around: with count 4, value 3 becomes Repeat(4, 4) = 0.
        /// </summary>
        private int CycIncrement(int value, int count)
        {
            return (int)Mathf.Repeat(++value, count);
        }

        /// <summary>
        /// Steps back with wrap-around: with count 4, value 0 becomes Repeat(-1, 4) = 3.
        /// </summary>
        private int CycDecrement(int value, int count)
        {
            return (int)Mathf.Repeat(--value, count);
        }

        /// <summary>
        /// Draws the commander picker, then one row for each non-null subordinate platoon of that
        /// commander with one toggle per unit. A toggle shows as on only when both its platoon and
        /// its unit index match the current target, and clicking it writes both back through ref.
        /// </summary>
        private void DrawPlatoonSelecton(IMGUIDrawer gui, ref PlatoonCore tgtPlt, ref int tgtUnitID, 
            ref Commander displayedCmdr)
        {
            DrawPltCmdrSelection(gui, ref displayedCmdr);
            Commander cmdr = displayedCmdr;
            for (int pltID = 0; pltID < cmdr.subordinatePlatoons.Count; pltID++)
            {
                PlatoonCore plt = cmdr.subordinatePlatoons[pltID];
                if (NullChecks.isNull(plt)) continue;
                bool isTgtPlatoon = plt == tgtPlt;
                gui.DrawString(plt.name, true, false);
                for (int unitID = 0; unitID < plt.unitCount; unitID++)
                {
                    if (gui.DrawToggle(isTgtPlatoon && tgtUnitID == unitID, true, false))
                    {
                        tgtPlt = plt;
                        tgtUnitID = unitID;
                    }
                }
                gui.DrawString("", false, true);
            }
        }

        private void DrawPltCmdrSelection(IMGUIDrawer gui, ref Commander displayedCmdr)
        {
            // With nothing browsed yet, the panel starts on the active player.
            if (displayedCmdr == null)
            {
                displayedCmdr = GameQueries.activePlayer;
            }
            // The arrows move to the previous or next commander in GameQueries.commanders,
            // wrapping at either end.
            int index = GameQueries.commanders.IndexOf(displayedCmdr);
            int count = GameQueries.commanders.Count;
            if (gui.DrawButton("  <<  ", true, false))
            {
                displayedCmdr = GameQueries.commanders[CycDecrement(index, count)];
            }
            gui.DrawString("Cmdr: " + displayedCmdr.displayName, true, false);
            if (gui.DrawButton("  >>  ", true, true))
            {
                displayedCmdr = GameQueries.commanders[CycIncrement(index, count)];
            }
        }

        /// <summary>
        /// Lists every non-null air unit with a toggle; the toggle for the current target shows as
        /// on, and clicking one makes that unit the target.
        /// </summary>
        private void DrawAirUnitSelecton(IMGUIDrawer gui, ref AirUnitCore tgtAir)
        {
            List<AirUnitCore> airs = GameQueries.airUnits;
            for (int i = 0; i < airs.Count; i++)
            {
                AirUnitCore air = airs[i];
                if (NullChecks.isNull(air)) continue;
                bool isTgt = air == tgtAir;
                gui.DrawString(air.name, true, false);
                if (gui.DrawToggle(isTgt, true, false))
                {
                    tgtAir = air;
                }
                gui.DrawString("", false, true);
            }
        }

        /// <summary>
        /// Lists the focus points registered with the cine controller, using the same toggle
        /// pattern as air units.
        /// </summary>
        private void DrawFocusPointSelection(IMGUIDrawer gui, ref CineFocusPoint tgtPoint)
        {
            List<CineFocusPoint> focusPoints = CineCameraController.active.focusPoints;
            for (int i = 0; i < focusPoints.Count; i++)
            {
                CineFocusPoint focusPoint = focusPoints[i];
                if (NullChecks.isNull(focusPoint)) continue;
                bool isTgt = focusPoint == tgtPoint;
                gui.DrawString(focusPoint.name, true, false);
                if (gui.DrawToggle(isTgt, true, false))
                {
                    tgtPoint = focusPoint;
                }
                gui.DrawString("", false, true);
            }
        }
    }
}

/*
 * Draws range rings around a single selected platoon while the shift modifier is held: vision
 * range, land maximum and minimum, helicopter and aircraft reach, each with a label. SceneUpdate
 * hides everything on every frame and then redraws it when the conditions hold, so isDisplaying is
 * true only on frames where the rings are actually shown. DisplayRadialLOSUserAction reads
 * isDisplaying to decide whether to show its own LOS meshes.
 */
using System.Linq;
using meldefen.Math3d;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Fadeables;
using Cinemachine;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class DisplayRangesUserAction : UserAction
    {
        private static SceneSingletonAccessor<DisplayRangesUserAction> ia = new SceneSingletonAccessor<DisplayRangesUserAction>();
        public static DisplayRangesUserAction active
        {
            get
            {
                return ia.instance;
            }
        }

        public UILineWithLabel maxVisRangeLine;
        public UILineWithLabel maxRangeLandLine;
        public UILineWithLabel minRangeLandLine;
        public UILineWithLabel maxRangeHeloLine;
        public UILineWithLabel maxRangeAirLine;

        public IndependentFadeableCanvasGroup ifcg;

        public bool isDisplaying { get; protected set; }

        private void Prepare()
        {
            maxVisRangeLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(transform.position, 300f, 120).ToArray());
            maxRangeLandLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(transform.position, 350f, 120).ToArray());
            minRangeLandLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(transform.position, 400f, 120).ToArray());
            maxRangeHeloLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(transform.position, 450f, 120).ToArray());
            maxRangeAirLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(transform.position, 500f, 120).ToArray());
        }

        protected override void Start()
        {
            base.Start();
            ifcg.ForceSwitch(false);
            HideRanges();
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            // Hiding first on every frame means that releasing shift, deselecting, or selecting a
            // second platoon clears the rings at once without separate release handling.
            HideRanges();
            if (!inputState.isNormal) 
                return;
            // Ranges are shown only for exactly one selected platoon, because DisplayRanges reads
            // selection.list[0].
            if (SettingsManager.active.controlsSettings.Keys_ShiftMod.IsHeld() && hasGroupSelected && !inputState.isInputDisabled
                && player.selection.Count == 1)
            {
                DisplayRanges();
            }
        }

        private void HideRanges()
        {
            isDisplaying = false;
            ifcg.FadeOut(0.3f);
            maxVisRangeLine.Hide();
            maxRangeLandLine.Hide();
            minRangeLandLine.Hide();
            maxRangeHeloLine.Hide();
            maxRangeAirLine.Hide();
        }
        
        private void DisplayRanges()
        {
            isDisplaying = true;
            DisplayRangesForPlatoon(player.selection.list[0]);
        }
       
        private void DisplayRangesForPlatoon(PlatoonCore platoon)
        {
            ifcg.FadeIn(0.3f);
            Vector3 pltPos = platoon.position;
            float maxVisRange = platoon.vision.platoonSensor.GetMaxVisionRange();
            // The land ring uses the larger of direct-fire and artillery reach, so a platoon with
            // 800 land and 3000 artillery range shows one ring at 3000.
            float maxRangeForLandTargets = Mathf.Max(platoon.weaponQueries.GetViableMaximumRange(eTargetType.Land), 
                platoon.weaponQueries.GetViableMaximumRange(eTargetType.ArtyTarget));
            float minRange1 = platoon.weaponQueries.GetViableMinimumRange(eTargetType.Land);
            float minRange2 = platoon.weaponQueries.GetViableMinimumRange(eTargetType.ArtyTarget);
            // A minimum of positive infinity is treated as no minimum at all, so the ring
            // collapses to 0 instead of an infinite radius.
            minRange1 = minRange1 == float.PositiveInfinity ? 0f : minRange1;
            minRange2 = minRange2 == float.PositiveInfinity ? 0f : minRange2;
            float minRangeForLandTargets = Mathf.Max(minRange1, minRange2);
            float maxRangeForHeloTargets = platoon.weaponQueries.GetViableMaximumRange(eTargetType.Helo);
            float maxRangeForAirTargets = platoon.weaponQueries.GetViableMaximumRange(eTargetType.Aircraft);
            // Labels are placed along the main camera's rotation, so they stay on the side of each
            // ring that faces the same way as the view.
            Quaternion tDir = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform.rotation._Y();

            maxVisRangeLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(pltPos, maxVisRange, 120).ToArray());
            // The vision label sits 25 inside its ring, while the weapon labels sit 18 outside
            // theirs, which keeps the two groups apart when the ranges are close.
            maxVisRangeLine.Show(pltPos, pltPos + tDir * Vector3.forward * (maxVisRange - 25f), tDir * Quaternion.Euler(90f, 0f, 0f));

            if (maxRangeForLandTargets > 0)
            {
                maxRangeLandLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(pltPos, maxRangeForLandTargets, 120).ToArray());
                maxRangeLandLine.Show(pltPos, pltPos + tDir * Vector3.forward * (maxRangeForLandTargets + 18f), tDir * Quaternion.Euler(90f, 0f, 0f));
            }
            else
            {
                maxRangeLandLine.Hide();
            }

            if (minRangeForLandTargets != float.PositiveInfinity)
            {
                minRangeLandLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(pltPos, minRangeForLandTargets, 120).ToArray());
                minRangeLandLine.Show(pltPos, pltPos + tDir * Vector3.forward * (minRangeForLandTargets + 18f), tDir * Quaternion.Euler(90f, 0f, 0f));
            }
            else
            {
                minRangeLandLine.Hide();
            }

            // The helicopter ring is skipped when it equals the aircraft range, so a single
            // aircraft ring stands for both.
            if (maxRangeForHeloTargets > 0 && maxRangeForHeloTargets != maxRangeForAirTargets)
            {
                maxRangeHeloLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(pltPos, maxRangeForHeloTargets, 120).ToArray());
                // When the helicopter range equals the land range the label is pushed 25 further
                // out, so it does not overlap the land label. For example, with both ranges at
                // 2000 the land label sits at 2018 and the helicopter label at 2043.
                var multiplier = maxRangeForHeloTargets == maxRangeForLandTargets ? 25f : 0f;
                maxRangeHeloLine.Show(pltPos, pltPos + tDir * (Vector3.forward * (maxRangeForHeloTargets + 18f + multiplier)), tDir * Quaternion.Euler(90f, 0f, 0f));
            }
            else
            {
                maxRangeHeloLine.Hide();
            }

            if (maxRangeForAirTargets > 0)
            {
                maxRangeAirLine.lineR.SetPositionsAndCount(Construct.MakeCircleXZ(pltPos, maxRangeForAirTargets, 120).ToArray());
                var multiplier = maxRangeForHeloTargets == maxRangeForLandTargets ? 25f : 0f;
                maxRangeAirLine.Show(pltPos, pltPos + tDir * (Vector3.forward * (maxRangeForAirTargets + 18f + multiplier)), tDir * Quaternion.Euler(90f, 0f, 0f));
            }
            else
            {
                maxRangeAirLine.Hide();
            }
        }
    }
}

/*
 * Shows an HQ platoon's command radius as a circle line, with a blip at the center and four blips
 * near the edge. Start builds these only for the active player's side; on other sides cmdLine
 * stays null and Update returns at once. They are shown while the platoon is selected, or while
 * nothing is selected, input is in its normal state and the Shift modifier is held; otherwise they
 * fade out. The line is released when the platoon is removed.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Math3d;
using meldefen.Regiments.GUI;
using meldefen.Fadeables;

namespace meldefen.Regiments.Platoons.Modules
{
    // Displays command radius when need to and hides it when doesn't need to.
    // Doesn't know about HQ Manager's state - capable of working standalone.
    // May only work with Player's side.
    public class PlatoonHQVisuals : PlatoonBaseClass
    {
        HelperLine cmdLine;
        const float lineWidth = 8f;

        IndependentFadeableCanvasGroup pltHQBlip;
        List<IndependentFadeableCanvasGroup> pltHQLineBlips;

        float radius;

        void Start()
        {
            // Returning here leaves cmdLine null, which is what Update's guard checks.
            if (platoon.side != GameQueries.activePlayer.side)
                return;

            pltHQLineBlips = new List<IndependentFadeableCanvasGroup>(4);

            var hlb = WPUtils.Instantiate(commander.platoonFactory.pltHQBlip, transform, false);
            pltHQBlip = hlb.GetComponent<IndependentFadeableCanvasGroup>();

            for (int i = 0; i < 4; ++i)
            {
                var hllb = WPUtils.Instantiate(commander.platoonFactory.pltHQLineBlip, transform, false);
                // The four blips face 0, 90, 180 and 270 degrees, matching the +z, +x, -z and -x
                // positions set in Update.
                hllb.transform.rotation = Quaternion.Euler(0f, 90f * i, 0f);
                pltHQLineBlips.Add(hllb.GetComponent<IndependentFadeableCanvasGroup>());
            }

            var setup = new HelperLineSetup(lineWidth, commander.HQManager.cmdLineMat, commander.HQManager.cmdLineColor);
            // The circle is built around zero in local space and moved by setting the line's
            // transform position each frame.
            setup.useWorldSpace = false;

            cmdLine = HelperLineManager.active.RequestHelperLine(setup);

            int cmdLineSegments = 120;
            // The radius is halved when the HQ manager is affected by ECM, for example 600 becomes
            // 300. It is computed once here and reused by Update.
            radius = platoon.parameters.HQRadius * (platoon.commander.HQManager.isAffectedByECM ? 0.5f : 1f);
            var cmdLineVertices = Construct.MakeCircleXZ(Vector3.zero, radius, cmdLineSegments);

            cmdLine.Draw(cmdLineVertices, true);
            cmdLine.Hide();

            // Calling Update immediately sets the correct visibility on the first frame.
            Update();
        }


        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt))
                return;

            if (cmdLine != null)
                HelperLineManager.active.ReleaseLine(cmdLine);
        }


        void Update()
        {
            if (cmdLine == null)
                return;

            var player = GameQueries.activePlayer;
            if ((platoon.side == player.side) && 
                (platoon.isSelected || (GameQueries.activePlayer.selection.Count == 0 && InputStateController.active.isNormal && SettingsManager.active.controlsSettings.Keys_ShiftMod.IsHeld())))
            {
                cmdLine.Show();
                cmdLine.transform.position = platoon.GetPosition();

                pltHQBlip.FadeIn();
                pltHQBlip.transform.position = platoon.position;

                for (int i = 0; i < 4; ++i)
                    pltHQLineBlips[i].FadeIn();

                // Edge blips sit 35 units inside the circle, so a 300-unit radius places them 265
                // units from the center.
                float offset = 35f;
                pltHQLineBlips[0].transform.position = platoon.position + new Vector3(0f, 0f, radius - offset);
                pltHQLineBlips[1].transform.position = platoon.position + new Vector3(radius - offset, 0f, 0f);
                pltHQLineBlips[2].transform.position = platoon.position + new Vector3(0f, 0f, -radius + offset);
                pltHQLineBlips[3].transform.position = platoon.position + new Vector3(-radius + offset, 0f, 0f);
            }
            else
            {
                pltHQBlip.FadeOut();

                for (int i = 0; i < 4; ++i)
                    pltHQLineBlips[i].FadeOut();

                cmdLine.Hide();
            }
        }
    }
}

/*
 * Draws lines from platoons to the targets of their active attack requests while the shift
 * modifier is held, and hides them when it is released. Draw uses the current selection, or every
 * subordinate platoon when nothing is selected. It counts the valid requests, grows a pool of
 * helper lines to at least that count, then assigns the lines in the same order it counted them.
 * Artillery gets an arc path, and every other platoon gets a straight line.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class DisplayTargetsUserAction : UserAction
    {
        [Header("Lines")]
        public Material lineMaterial;
        public Color lineColor;
        public float lineWidth = 4f;

        private HelperLineSetup lineSetup;
        private List<HelperLine> lines;
        private List<Vector3> tempPoints;

        protected override void Start()
        {
            base.Start();
            lineSetup = new HelperLineSetup(lineWidth, lineMaterial, lineColor);
            lineSetup.textureMode = LineTextureMode.Tile;
            lineSetup.numCornerVertices = 10;
            lineSetup.numCapVertices = 10;
            lineSetup.fadeEnabled = true;

            // The pool only grows, because Draw adds lines on demand and HideAll hides them
            // without releasing them.
            lines = new List<HelperLine>(300);
            tempPoints = new List<Vector3>(20);
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            if (!inputState.isNormal) return;

            KeyCode[] keys = SettingsManager.active.controlsSettings.Keys_ShiftMod;
            // Holding the keys redraws every frame, so the lines follow moving platoons and
            // targets.
            if (keys.IsHeld())
            {
                Draw();
            }
            else if (keys.IsAnyUp())
            {
                HideAll();
            }
        }

        private void Draw()
        {
            // Hiding every pooled line first clears any lines left over from a frame that had more
            // requests than this one.
            HideAll();
            var subordinatePlts = selection.Count == 0 ? player.subordinatePlatoons : selection.list;
            // Platoons without an attack module or request list are dropped up front, so the loops
            // below can dereference both.
            var plts = subordinatePlts.Where(p => p.attack.IsNotNull() && p.attack.requests.IsNotNull()).ToList();
            // Uses the same isValidRequest test as the drawing loop, so counter never exceeds the
            // pool size.
            int numValidRequests = plts.Select(p => p.attack.requests).ToFlatList().Where(r => isValidRequest(r)).Count();
            while (lines.Count < numValidRequests)
            {
                lines.Add(HelperLineManager.active.RequestHelperLine(lineSetup));
            }

            int counter = 0;
            for (int i = 0; i < plts.Count; i++)
            {
                PlatoonCore plt = plts[i];
                var requests = plt.attack.requests;
                for (int r = 0; r < requests.Count; r++)
                {
                    AttackRequest atkReq = requests[r];
                    if (!isValidRequest(atkReq))
                        continue;

                    Vector3 from = plt.GetPosition();
                    Vector3 to = atkReq.target.GetPosition();
                    if (plt.parameters.isArtillery)
                    {
                        // tempPoints is a reused buffer that GetArcPath fills by ref, which avoids
                        // allocating a new list for each artillery line.
                        ArtilleryAttackUserActionVisuals.GetArcPath(from, to, ref tempPoints);
                        lines[counter++].Draw(tempPoints);
                    }
                    else
                    {
                        lines[counter++].Draw(from, to, 1f);
                    }
                    
                }
            }
        }

        private bool isValidRequest(AttackRequest atkReq)
        {
            if (atkReq.target.IsNull()) return false;
            // Only requests with a non-null target in the Active state get a line.
            return atkReq.state == AttackRequest.eState.Active;
        }

        private void HideAll()
        {
            lines.ForEach(l => l.Hide());
        }
    }
}

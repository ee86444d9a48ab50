/*
 * Shows the queued move destinations of platoons as waypoint tracks while the shift modifier is
 * held, and hides them on release. Draw uses the selection, or all subordinate platoons when
 * nothing is selected, and grows a pool of tracks so every list index has one. Track i is drawn
 * for platoon i, using a line colour taken from the player's colour at reduced alpha.
 */
using System.Collections.Generic;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class DisplayWaypointsUserAction : UserAction
    {
        [Header("Lines")]
        public Material wpLinesMaterial;
        public float wpLineWidth = 4f;
        public float wpLineAlpha = 0.6f;
        
        [Header("Points")]
        public Sprite pointSprite;
        public float pointSize = 4f;

        protected List<WaypointTrack> wpTracks;

        protected override void Start()
        {
            base.Start();
            wpTracks = new List<WaypointTrack>();
        }

        private WaypointTrack MakeTrack()
        {
            return new WaypointTrack(wpLineWidth, wpLinesMaterial, player.color._SwitchAlpha(wpLineAlpha), 
                pointSize, pointSprite, player.color);
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            if (!inputState.isNormal) 
                return;
            KeyCode[] keys = SettingsManager.active.controlsSettings.Keys_ShiftMod;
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
            HideAll();
            var plts = this.selection.Count == 0 ? player.subordinatePlatoons : this.selection.list;
            // Tracks are matched to platoons by list index, so the pool must be at least as long
            // as the platoon list.
            while (wpTracks.Count < plts.Count)
            {
                wpTracks.Add(MakeTrack());
            }

            for (int i = 0; i < plts.Count; i++)
            {
                PlatoonCore plt = plts[i];
                // Slave platoons and platoons with no destinations are skipped, and their tracks
                // stay hidden from the earlier HideAll.
                if (plt.isSlave) continue;
                List<Vector3> wps = plt.ai.GetTargetedCommandsDestinations();
                if (wps.Count == 0) continue;
                wps.AlignPoints();
                wpTracks[i].Draw(plt, wps);
            }
        }

        private void HideAll()
        {
            wpTracks.ForEach(t => t.HideAll());
        }
    }
}

/*
 * Tracks whether one side holds every objective zone, and while it does, keeps adding victory
 * points to that side. Update checks ownership each frame. On entering that state it queues the
 * announcer report matching the player's side and raises SuddenDeathActivated; losing any zone
 * returns it to inactive. A coroutine started in Start adds the points each frame while active.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.GameModes;
using System;
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MeetEngSuddenDeathManager : MonoBehaviour
    {
        private MeetEngGMZoneManager zoneManager;
        private MeetEngParameters parameters;
        private MeetEngVPModule vpm;

        public event Action<eSides> SuddenDeathActivated;

        private enum eStates { Inactive, Active }

        private eStates state;

        /// <summary>
        /// Rewritten every frame by the ownership check; it is White when no side holds all the
        /// objectives.
        /// </summary>
        private eSides winningSide;

        public void Init(MeetEngParameters parameters, MeetEngGMZoneManager zoneManager, MeetEngVPModule vpm)
        {
            this.parameters = parameters;
            this.zoneManager = zoneManager;
            this.vpm = vpm;
            this.state = eStates.Inactive;
        }

        private void Start()
        {
            StartCoroutine(PointIncrease());
        }

        private void Update()
        {
            bool allCapped = AreAllObjectivesCapped(out winningSide);

            switch (state)
            {
                case eStates.Inactive:
                    if (allCapped)
                    {
                        state = eStates.Active;
                        eVoiceReportTypes vr = winningSide == GameQueries.activePlayer.side ?
                            eVoiceReportTypes.Announcer_TotalDomPlayer : eVoiceReportTypes.Announcer_TotalDomEnemy;
                        AnnouncerReportsManager.active.AddVoiceReport(vr);
                        SuddenDeathActivated?.Invoke(winningSide);
                    }
                    break;

                case eStates.Active:
                    if (!allCapped)
                    {
                        state = eStates.Inactive;
                    }
                    break;
            }
        }

        private IEnumerator PointIncrease()
        {
            while (true)
            {
                if (state == eStates.Active)
                {
                    // The points rate rises linearly from 1 to 10 per second with gameTimeT. For
                    // example, at 0.5 it is 5.5, scaled by deltaTime each frame.
                    var delta = Mathf.Lerp(1, 10, GameController.active.gameTimeT);
                    VPBank.active.AddPoints(winningSide, delta * Time.deltaTime);
                }
                yield return null;
            }
        }

        private bool AreAllObjectivesCapped(out eSides side)
        {
            side = eSides.White;
            // Red is tested before Blue, so Red is reported whenever both checks would pass.
            if (zoneManager.objectives.TrueForAll(o => o.core.allegiance.BelongsTo(eSides.Red)))
            {
                side = eSides.Red;
                return true;
            }

            if (zoneManager.objectives.TrueForAll(o => o.core.allegiance.BelongsTo(eSides.Blue)))
            {
                side = eSides.Blue;
                return true;
            }

            return false;
        }
    }
}

/*
 * Repeats an area damage effect at a fixed point for a limited time. The constructor takes a timer
 * of persistTime and a persistent pulse timer of secondsPerPulse from TimerManager. Each pulse
 * applies one AreaDamage and restarts the pulse timer. Clear detaches both handlers and removes
 * the pulse timer; it runs when the total timer expires, or when a pulse fires after the map has
 * left the scene.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Regiments
{
    public class AreaDOT
    {
        public AreaDOTParameters parameters { get; protected set; }
        public Vector3 impactPosition { get; protected set; }
        public Commander caller { get; protected set; }
        public PlatoonCore linkedPlatoon { get; protected set; }

        MBTimer totalTimer;
        MBTimer pulseTimer;
        MapLoadingController mlc;

        public AreaDOT(AreaDOTParameters parameters, Vector3 impactPos, Commander caller, PlatoonCore linkedPlatoon = null)
        {
            this.parameters = parameters;
            this.impactPosition = impactPos;
            this.caller = caller;
            this.linkedPlatoon = linkedPlatoon;

            totalTimer = TimerManager.active.GetTimer(parameters.persistTime);
            totalTimer.TimerElapsed += ExpirationHandler;

            pulseTimer = TimerManager.active.GetPersistentTimer(parameters.secondsPerPulse, "areadot");
            pulseTimer.TimerElapsed += PulseHandler;

            mlc = MapLoadingController.active;
        }

        private void PulseHandler()
        {
            if (!mlc.isInScene)
            {
                Clear();
                return;
            }

            // Constructing AreaDamage applies it at once. This overload never sets its assignment,
            // so pulse damage is credited as XP to linkedPlatoon, when set, but is not pushed to a
            // projectile assignment.
            new AreaDamage(parameters.areaDamage, impactPosition, caller, linkedPlatoon);
            pulseTimer.Start();
        }

        private void ExpirationHandler()
        {
            Clear();
        }

        private void Clear()
        {
            totalTimer.Stop();
            totalTimer.ClearEvents();
            pulseTimer.ClearEvents();
            TimerManager.active.RemovePersistentTimer(pulseTimer);
        }
    }
}

/*
 * Moves points banked on transport platoons into the side's VP total every frame. It walks the
 * transport manager's parallel platoon and bank lists by index, so Setup must be given that
 * manager and a nexus before the first Update. Subscribers to TransportDrained are told each time
 * a bank is emptied.
 */
using System;
using meldefen.Regiments.Platoons;

using UnityEngine;
using Modules = meldefen.Regiments.Platoons.Modules;

namespace meldefen.Regiments.GameModes
{
    public class MobDefVPBankingManager : MonoBehaviour
    {
        private MobDefInitNexus nexus;
        private MobDefVPModule vpm;
        private MobDefTransportManager transport;

        public event Action TransportDrained;

        public void Setup(MobDefInitNexus nexus, MobDefVPModule vpm, MobDefTransportManager transport)
        {
            this.nexus = nexus;
            this.vpm = vpm;
            this.transport = transport;
        }

        /// <summary>
        /// Moves banked points into the side's VP total while a transport that is not retreating
        /// sits in a spawn zone, until the session ends.
        /// </summary>
        private void Update()
        {
            if (GameController.active.isEndOfSession)
                return;

            var transportPlts = transport.transportPlts;
            var banks = transport.banks;

            for (int i = 0; i < transportPlts.Count; i++)
            {
                PlatoonCore plt = transportPlts[i];
                Modules.PlatoonVPBankModule bank = banks[i];

                if (ZoneManager.active.spawnZones.HavePlatoonInside(plt) && !plt.isRetreating && bank.bankedVPs != 0f)
                {
                    // Example: at 25 per second and a frame of 0.02 seconds, 0.5 moves. The upper
                    // clamp makes the last frame move exactly the remainder, which leaves the bank
                    // at 0 so the test below fires.
                    float drainAmount = Mathf.Clamp(nexus.parameters.pltBankDrainSpeed * Time.deltaTime, 0, bank.bankedVPs);

                    VPBank.active.AddPoints(plt.side, drainAmount);
                    bank.DrainPoints(drainAmount);

                    // Fires once per emptying, because the non-zero check above skips the empty
                    // bank on later frames.
                    if (bank.bankedVPs == 0f)
                        TransportDrained?.Invoke();
                }
            }
        }
    }
}

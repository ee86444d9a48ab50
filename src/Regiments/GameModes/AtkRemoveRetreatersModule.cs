/*
 * Removes retreating defender platoons through the base module and turns the remaining value of
 * each removed retreater into counterattack points.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class AtkRemoveRetreatersModule : RemoveRetreatersModule
    {
        private AtkInitNexus nexus;

        // CA or AD removed
        private AtkCounterAttackManager caManager;

        protected override eSides side { get { return nexus.gmSetup.defender; } } // remove CAs

        public void Setup(AtkInitNexus nexus, AtkCounterAttackManager caManager)
        {
            this.nexus = nexus;
            this.caManager = caManager;
        }

        // for points accumulation
        protected override void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PlatoonRemovedHandler(plt, pded);

            // Base handling runs first for every platoon; only defender platoons go on from here.
            if (plt.side != side) return; // remove CAs

            // is in attackers CA power points accumulation
            if (pded.eolState == ePltEOLState.Retreated)
            {
                // The float casts keep the unit fraction from truncating: price 400 with 6 of 10
                // units and fraction .15 gives 36 points.
                float points = plt.parameters.price * ((float)plt.unitCount / (float)plt.maxUnitCount) * nexus.parameters.retreatersCAFrac;

                caManager.AddCAPoints(points);
            }
        }
    }
}

using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachMechCombatLoop : RoachCombatLoop, IRoachLoop
    {
        private bool isCQC;
        public override string debugName => "MechCombat";

        public RoachMechCombatLoop(RoachAI roach) : base(roach)
        {
            isCQC = platoon.parameters.AIHint_isCQC;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if(!IsSuitable())
            {
                state = eState.Complete;
                return;
            }

            //Check to deploy
            RoachUtils.ConsiderDismounting_Combat(roach, atkCmd, 225,400);
        }

        // Combat stuff.
        protected override float GetAISpeedMod()
        {
            if (!isCQC)
                return UnityEngine.Random.Range(0.35f, 0.6f);
            else
                return UnityEngine.Random.Range(0.66f, 1f);
        }

        protected override float GetManeuverRollMod()
        {
            // Huge fan of this one. Helps Armboi live longer (Maneuver roll = avoid rolling out of cover)
            float cqc_penalty = isCQC? 1.5f : 0;
            // Negative values favour staying put in good cover or an entrenched position. CQC adds
            // 1.5, so the result is +0.95 or +1.5.
            if (mobility.isInCover && mobility.terrainCover != eCover.Negative)
                return -0.55f + cqc_penalty;

            // Also huge fan of this one - Mechs should be getting inside to move around, no?
            if(platoon.trench.state != eTrenchState.None)
                return -0.55f + cqc_penalty;

            return 0 + cqc_penalty;
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            // Forces standard mode after the base cancel, so the platoon ends dismounted.
            platoon.mode.SwitchTo(ePltMode.Standard);         //Force back down
        }
    }
}

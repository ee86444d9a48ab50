/*
 * Lets a dug-in roach leave its trench after a heavy enough flank hit. Side hits on a hasty trench
 * or rear hits on a prepared one make the loop suitable. Starting it removes the trench protection
 * and completes at once.
 */
using System.Collections.Generic;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Status;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.UserActions.Move;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachDropTrenchLoop : RoachLoopBase, IRoachLoop
    {
        public string debugName => "DropTrench";

        public RoachDropTrenchLoop(RoachAI roach)
        {
            this.roach = roach;
            this.state = eState.Idle;
        }

        public virtual bool IsSuitable()
        {
            if (platoon.trench.state == eTrenchState.None)
                return false;

            List<PltAttackedRecord> records = platoon.status.attackedRecords;
            for (int i = 0; i < records.Count; i++)
            {
                PltAttackedRecord record = records[i];
                // A hit counts as heavy if it did at least 5 damage or could have done 1.5 times
                // the current HP; at 20 HP, a potential of 30 qualifies.
                bool finalCond = record.actualDmg >= 5 || record.potentialDmg >= platoon.health.currentHP * 1.5f;
                if (record.hitDirection == eHitDirection.Side && finalCond &&
                    platoon.trench.state == eTrenchState.Hasty)
                {
                    // Mechanized platoons keep a hasty trench while 10 or more dismounts are
                    // alive.
                    if (!platoon.parameters.isMechanized || platoon.dismounts.aliveBoidCount < 10)
                    {
                        return true;
                    }
                }

                if (record.hitDirection == eHitDirection.Rear && finalCond &&
                    platoon.trench.state == eTrenchState.Prepared)
                    return true;
            }

            return false;
        }

        public override bool isComplete
        {
            get { return state == RoachLoopBase.eState.Complete; }
        }

        public override void OnStart()
        {
            base.OnStart();
            state = RoachLoopBase.eState.Active;

            platoon.trench.SetProtectionLevel(eTrenchState.None, false);

            state = eState.Complete;
        }
    }
}

/*
 * Holds a roach's loops in priority order, first highest, and picks which loop should take over
 * from the running one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachBehaviour
    {
        public List<LoopRecord> loopRecords { get; protected set; }

        public RoachBehaviour()
        {
            loopRecords = new List<LoopRecord>();
        }
        public RoachBehaviour(List<IRoachLoop> loops)
        {
            loopRecords = new List<LoopRecord>();
            int i = 0;
            foreach (IRoachLoop loop in loops)
            {
                loopRecords.Add(new LoopRecord(loop, i++));
            }
        }

        /// <summary>
        /// Only loops listed before the active one are tested, so lower ones never preempt it; with
        /// activeLoop null, the first suitable loop in the whole list wins. Example: with [Retreat,
        /// Cover, Ambush] and Cover active, only Retreat is checked.
        /// </summary>
        public bool TryGetNewLoop(IRoachLoop activeLoop, out IRoachLoop newLoop)
        {
            foreach (LoopRecord lr in loopRecords)
            {
                IRoachLoop l = lr.loop;
                if (l == activeLoop)
                {
                    break;
                }

                if (l.IsSuitable())
                {
                    newLoop = l;
                    return true;
                }
            }

            newLoop = null;
            return false;
        }

        public void OnDestroy()
        {
            // Destroys every loop and clears the list, leaving the behaviour empty.
            loopRecords.ForEach(lr => lr.loop.OnDestroy());
            loopRecords.Clear();
        }

        public class LoopRecord
        {
            public IRoachLoop loop;
            public int order;

            public LoopRecord(IRoachLoop loop, int priority)
            {
                this.loop = loop;
                this.order = priority;
            }
        }

    }
}

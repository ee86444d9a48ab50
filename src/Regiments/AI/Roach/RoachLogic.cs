/*
 * Runs a roach's active behaviour on a coroutine: every half second it updates the running loop,
 * retires it once complete, and asks the behaviour whether a higher-priority loop should take
 * over. A BasicBehaviour fallback is built in Start and restored by ResetBehaviour. Removal of the
 * roach's own platoon tears everything down through OnDestroy.
 */
using System.Collections;
using meldefen.Regiments.Platoons;
using UnityEngine;
using static meldefen.Regiments.AI.Roach.RoachBehaviour;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachLogic : RoachBase
    {
        public RoachBehaviour activeBehaviour { get; protected set; }
        protected IRoachLoop activeLoop;

        protected RoachBehaviour fallbackBehaviour;

        protected virtual void Awake()
        {
            PlatoonEvents.PlatoonRemoved += this.PlatoonRemovedHandler;
        }
        void Start()
        {
            this.fallbackBehaviour = RoachBehaviourFactory.BasicBehaviour(this.roach);
            StartCoroutine(LogicUpdate());
        }
        void OnDestroy()
        {
            StopAllCoroutines();
            AbortLoop();
            if (activeBehaviour != null)
            {
                activeBehaviour.OnDestroy();
            }
            if (this.fallbackBehaviour != null)
            {
                this.fallbackBehaviour.OnDestroy();
            }
        }

        void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            if (plt != this.platoon)
            {
                return;
            }

            // Called directly so loops and behaviours are cleaned up as soon as the platoon is
            // removed, not only when the GameObject is destroyed.
            this.OnDestroy();
            PlatoonEvents.PlatoonRemoved -= this.PlatoonRemovedHandler;
        }

        IEnumerator LogicUpdate()
        {
            WaitForSeconds wfs = new WaitForSeconds(1f);
            WaitForSeconds shortWfs = new WaitForSeconds(0.5f);

            // Wait a little while to avoid errors on initialization
            yield return wfs;

            while (true)
            {
                // Until SetBehaviour or ResetBehaviour is called there is nothing to run, so the
                // coroutine just polls.
                if (activeBehaviour == null)
                {
                    yield return shortWfs;
                    continue;
                }

                if (activeLoop != null)
                {
                    activeLoop.OnUpdate();

                    if (activeLoop.isComplete)
                    {
                        // A completed loop gets OnCompletion and is cleared, so the query below
                        // considers every loop in the behaviour.
                        activeLoop.OnCompletion();
                        activeLoop = null;
                    }
                }

                // While a loop is running, only loops ranked above it can replace it; the running
                // loop is ended through AbortLoop before the new one starts.
                if (activeBehaviour.TryGetNewLoop(activeLoop, out var newLoop))
                {
                    AbortLoop();

                    activeLoop = newLoop;
                    activeLoop.OnStart();
                }

                yield return shortWfs;
            }
        }

        void OnDrawGizmos()
        {
            if (activeLoop != null)
            {
                string name = activeLoop.debugName;
                GizmoText.DrawText("Loop: " + name, position, new Color(0.2f, 1f, 0.2f));

                this.activeLoop.OnDrawGizmos();
            }
            else
            {
                string name = "---";
                GizmoText.DrawText("Loop: " + name, position, new Color(0.2f, 1f, 0.2f));
            }
        }
        #region Helper Methods
        /// <summary>
        /// The previous behaviour's loops are destroyed and its list cleared, unless it is the fallback.
        /// </summary>
        public void SetBehaviour(RoachBehaviour behaviour)
        {
            AbortLoop();
            // The fallback is kept intact because ResetBehaviour reuses that same instance.
            if (activeBehaviour != null && activeBehaviour != this.fallbackBehaviour)
            {
                activeBehaviour.OnDestroy();
            }

            activeBehaviour = behaviour;
        }

        public void ResetBehaviour()
        {
            this.SetBehaviour(this.fallbackBehaviour);
        }

        public bool isIdle => activeLoop == null;

        /// <summary>
        /// Aborting uses the same OnCompletion call as normal completion, so loops see no
        /// difference between the two.
        /// </summary>
        private void AbortLoop()
        {
            if (activeLoop != null)
            {
                activeLoop.OnCompletion();
            }

            activeLoop = null;
        }
        #endregion
    }
}

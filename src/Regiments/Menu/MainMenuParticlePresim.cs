/*
 * Pre-warms a particle system so it looks as if it has been running: on Awake and when
 * OnSceneUnloaded runs, it fast-forwards the system by timeToSimulate or its main duration and
 * optionally plays it. OnSceneActivated stops emission and clears all particles.
 */
using UnityEngine;

namespace meldefen.Regiments.Menu
{
    public class MainMenuParticlePresim : GlobalBehaviour
    {

        //Gamey inspector properties
        public float timeToSimulate = 30;
        public bool simulateChildren = true;
        public bool playAfterSimulation = true;

        private ParticleSystem psys;

        //use the PS duration or not (which doesn't work for all PS)
        public bool usePSDuration = false;


        //----------------------------------------


        protected override void Awake()
        {
            base.Awake();

            psys = GetComponent<ParticleSystem>();

            float time = usePSDuration ? psys.main.duration : timeToSimulate;

            // With restart set to true, Simulate starts from a cleared system, so later presims
            // start over rather than adding to earlier time.
            psys.Simulate(time, simulateChildren, true);
            if (playAfterSimulation)
            {
                psys.Play(true);
            }
        }

        protected override void OnSceneActivated()
        {
            base.OnSceneActivated();
            psys.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        protected override void OnSceneUnloaded()
        {
            base.OnSceneUnloaded();
            float time = usePSDuration ? psys.main.duration : timeToSimulate;

            psys.Simulate(time, simulateChildren, true);
            if (playAfterSimulation)
            {
                psys.Play(true);
            }
        }
    }
}

/*
 * Registers a circular obscurant with the visibility manager during the middle part of a smoke
 * effect's life. Each enable resets the state to Waiting and builds obscurant data at the current
 * position. Update tracks time from the child particle system or its own clock, registers once
 * time passes activationFrac of duration, and unregisters at deactivationFrac. Disabling while
 * active also unregisters, so a disabled smoke leaves no obscurant behind.
 */
using meldefen.Mapping;
using UnityEngine;


namespace meldefen.Regiments.TacAids
{
    public class TacAidSmokeColliderController : MonoBehaviour
    {
        public bool grabDurationFromPS = true;
        public float duration = 30;
        [Range(0f, 1f)] public float activationFrac = 0.15f;
        [Range(0f, 1f)] public float deactivationFrac = 0.9f;
        [Space(10)] public float radius = 50;
        public float visDegradation = 50; //in meters
        
        private ParticleSystem particleSys;
        private float time;
        private eState state = eState.Waiting;
        private ObscurantsData obscurantsData;

        private enum eState
        {
            Waiting,
            Activated,
            Deactivated,
        }

        void Awake()
        {
            particleSys = GetComponentInChildren<ParticleSystem>();
            // Activation must come strictly before deactivation; equal fractions are rejected too.
            if (activationFrac >= deactivationFrac)
                throw new UnityException("Invalid activation fractions in TacAidSmoke Controller");
        }

        private void OnEnable()
        {
            state = eState.Waiting;
            // The position is captured here, so moving the object later does not move the
            // obscurant.
            obscurantsData = new ObscurantsData(transform.position, radius, visDegradation);

            // With duration 30 and the default fractions, the obscurant registers at 4.5 s and
            // unregisters at 27 s.
            if (grabDurationFromPS) { duration = particleSys.main.duration; }
            time = 0f;
        }

        private void OnDisable()
        {
            if (state == eState.Activated)
            {
                VisibilityManager.active.UnregisterObscurant(obscurantsData);
                state = eState.Deactivated;
            }
        }

        void Update()
        {
            // Reading the particle system's own clock keeps the obscurant in step with the
            // effect's playback.
            if (grabDurationFromPS) { time = particleSys.time; }
            else { time += Time.deltaTime; }

            // Deactivated has no case, so the component idles until it is re-enabled, which resets
            // the state.
            switch (state)
            {
                case eState.Waiting:
                    {
                        if (time >= duration * activationFrac)
                        {
                            VisibilityManager.active.RegisterObscurant(obscurantsData);
                            state = eState.Activated;
                        }
                        break;
                    }
                    case eState.Activated:
                    {
                        if (time >= duration * deactivationFrac)
                        {
                            VisibilityManager.active.UnregisterObscurant(obscurantsData);
                            state = eState.Deactivated;
                        }
                        break;
                    }
            }
        }
    }
}

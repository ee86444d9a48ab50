/*
 * Trackers expose a position, and some of them a facing, that other code reads, each from a
 * different source: a formation slot, a platoon, a fixed point, or a swarm's center of mass.
 * TrackerBase supplies a visited flag and the subscription to the update manager. Subclasses
 * override OnUpdate to refresh their cached values. The formation and platoon trackers call
 * OnUpdate in their constructors so their values are filled before the first tick. The owner must
 * call UnregisterFromUpdateManager when it drops a registered tracker.
 */
using UnityEngine;
using meldefen.Formations;

namespace meldefen.Regiments.PositionTrackers
{
    public class FormationPosTracker : TrackerBase, ITracker
    {
        /// <summary>
        /// Always true, so a formation slot is never reported as lost.
        /// </summary>
        public bool isValid { get { return true; } }
        public Vector3 position { get; protected set; }
        public Vector3 forward { get; protected set; }
        public Quaternion rotation { get; protected set; }

        protected IFormationShape formation;
        protected int index;

        public FormationPosTracker(IFormationShape formation, int index)
        {
            this.formation = formation;
            this.index = index;

            // Filling the values here makes position, forward and rotation readable immediately,
            // before the update manager first runs OnUpdate.
            OnUpdate();
            RegisterWithUpdateManager();
        }
        
        protected override void OnUpdate()
        {
            base.OnUpdate();
            // The index is fixed at construction. Each update rereads that slot, so the tracker
            // follows wherever the formation places it.
            var formationPoint = formation.GetPoint(index);

            position = formationPoint.position;
            forward = formationPoint.forward;
            rotation = formationPoint.rotation;
        }
    }

    public class PlatoonTracker : TrackerBase, ITracker
    {
        public bool isValid { get; protected set; }
        public Vector3 position { get; protected set; }
        public Vector3 forward { get; protected set; }
        public Quaternion rotation { get; protected set; }

        protected Platoons.PlatoonCore platoon;

        public PlatoonTracker(Platoons.PlatoonCore platoon)
        {
            this.platoon = platoon;

            OnUpdate();
            RegisterWithUpdateManager();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // When the platoon is gone, isValid turns false and the last known position, forward
            // and rotation are kept rather than cleared.
            isValid = NullChecks.IsNotNull(platoon);

            if (isValid)
            {
                position = platoon.GetPosition();
                forward = platoon.forwardXZ;
                rotation = platoon.rotationY;
            }
        }
    }

    public class PositionTracker : TrackerBase, ITracker
    {
        public bool isValid { get { return true; } }
        public Vector3 position { get; protected set; }

        /// <summary>
        /// This tracker neither registers for updates nor overrides OnUpdate, so position stays at
        /// the constructor value.
        /// </summary>
        public PositionTracker(Vector3 position)
        {
            this.position = position;
        }
    }

    public class SwarmMassCenterTracker : TrackerBase, ITracker
    {
        public bool isValid { get; protected set; }
        public Vector3 position { get; protected set; }

        protected AI.Swarm.SwarmAI swarm;

        public SwarmMassCenterTracker(AI.Swarm.SwarmAI swarm)
        {
            this.swarm = swarm;

            // There is no initial OnUpdate here, so until the first update isValid is false and
            // position is Vector3.zero.
            RegisterWithUpdateManager();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // The null check also counts a destroyed swarm object as null.
            isValid = NullChecks.IsNotNull(swarm);

            if (isValid)
            {
                position = swarm.centerOfMass;
            }
        }
    }

    public abstract class TrackerBase
    {
        /// <summary>
        /// Set only by RegisterVisit; nothing in this class resets it.
        /// </summary>
        public virtual bool wasVisited { get; protected set; }

        public virtual void RegisterVisit()
        {
            wasVisited = true;
        }

        protected virtual void OnUpdate()
        {

        }

        protected void RegisterWithUpdateManager()
        {
            // Until UnregisterFromUpdateManager, the update manager keeps the tracker alive and
            // updating.
            MBUpdateManager.active.Subscribe(OnUpdate);
        }

        /// <summary>
        /// The owner calls this when it discards the tracker, so its updates stop.
        /// </summary>
        public void UnregisterFromUpdateManager()
        {
            MBUpdateManager.active.Unsubscribe(OnUpdate);
        }
    }
}

// Stand-in for UnityEngine.Rigidbody and Collision: a body keeps its settings and velocities
// (forces change the velocity as an impulse would); there is no simulation, so no collisions.
namespace UnityEngine
{
    public partial class Rigidbody : Component
    {
        /// <summary>
        /// Forces change velocity the moment they are added, whereas Unity applies them at the next
        /// physics step.
        /// </summary>
        [field: SerializeField] public Vector3 velocity { get; set; }
        [field: SerializeField] public Vector3 angularVelocity { get; set; }
        [field: SerializeField] public float mass { get; set; } = 1f;
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public float angularDrag { get; set; } = 0.05f;
        [field: SerializeField] public bool isKinematic { get; set; }
        [field: SerializeField] public bool useGravity { get; set; } = true;
        [field: SerializeField] public bool detectCollisions { get; set; } = true;
        [field: SerializeField] public float maxDepenetrationVelocity { get; set; } = 1e10f;
        [field: SerializeField] public RigidbodyConstraints constraints { get; set; }
        [field: SerializeField] public Vector3 centerOfMass { get; set; }
        [field: SerializeField] public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void ResetCenterOfMass() => centerOfMass = Vector3.zero;
        public void ResetInertiaTensor() => inertiaTensor = Vector3.one;

        // The velocity change a force gives over one fixed step (or at once for impulses).
        Vector3 Change(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return force / mass;
                case ForceMode.VelocityChange: return force;
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                default: return force / mass * Time.fixedDeltaTime;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode); }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        /// <summary>
        /// Torque is divided by mass here, whereas Unity scales it by the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
        }
    }

    public partial class Collision { }
}

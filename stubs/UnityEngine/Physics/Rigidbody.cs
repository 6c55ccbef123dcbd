// Stand-in for the Unity engine's Rigidbody, written from the callers: velocity integrated each physics
// step by Physics.Simulate, forces gathered until that step, position constraints kept.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        Vector3 _accel, _dv;

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _accel += f / mass; break;
                case ForceMode.Acceleration: _accel += f; break;
                case ForceMode.Impulse: _dv += f / mass; break;
                default: _dv += f; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        // Torque is not modelled: the force moves the body as if it acted at the centre.
        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(f, mode);
        public Vector3 GetPointVelocity(Vector3 p) => velocity + Vector3.Cross(angularVelocity, p - transform.position);

        internal void Integrate(float dt)
        {
            if (useGravity) _accel += Physics.gravity;
            velocity += _accel * dt + _dv;
            _accel = _dv = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Frozen(i)) velocity[i] = 0;
                if (((int)constraints & (16 << i)) != 0) angularVelocity[i] = 0;
            }
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
        }
        internal bool Frozen(int axis) => ((int)constraints & (2 << axis)) != 0;
        internal void ClearForces() => _accel = _dv = Vector3.zero;
    }
}

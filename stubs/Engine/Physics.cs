// Stand-in for Unity's physics: rigidbodies, colliders, collisions and scene queries (nothing is simulated).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        public float sleepThreshold = 0.005f;
        public RigidbodyConstraints constraints;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value)
                {
                    constraints |= RigidbodyConstraints.FreezeRotation;
                }
                else
                {
                    constraints &= ~RigidbodyConstraints.FreezeRotation;
                }
            }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            // In this stub the change lands on velocity as soon as AddForce is called. Unity
            // instead gathers forces and applies them in the next physics step, so there velocity
            // reads unchanged until that step runs.
            velocity += VelocityChange(force, mode);
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        // No inertia tensor here: torque is treated like a force on a unit body of this mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            // As with AddForce, angularVelocity changes at once here, while Unity applies torque
            // in the next physics step.
            angularVelocity += VelocityChange(torque, mode);
        }

        // Pushes away from the explosion (moved down by upwardsModifier), scaled down linearly to
        // nothing at radius; radius 0 means no falloff.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 center = transform.position;
            float distance = Vector3.Distance(center, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = center - (explosionPosition - Vector3.up * upwardsModifier);
            direction = direction.sqrMagnitude > 0f ? direction.normalized : Vector3.up;
            AddForce(direction * (explosionForce * falloff), mode);
        }

        private Vector3 VelocityChange(Vector3 amount, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Impulse:
                    return amount / m;
                case ForceMode.VelocityChange:
                    return amount;
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                default:
                    return amount * (Time.fixedDeltaTime / m);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // Size used by the sphere approximation in Physics queries.
        internal virtual float approxRadius
        {
            get { return 0.5f; }
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        internal override float approxRadius
        {
            get { return Mathf.Max(radius, height * 0.5f); }
        }
    }

    public class CharacterController : Collider
    {
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;

        public ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }
    }

    // Built by the host when it reports a collision; every field is settable.
    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Vector3 relativeVelocity;

        public Collision()
        {
        }

        public Collision(GameObject other, Vector3 point, Vector3 normal, Vector3 relativeVelocity)
        {
            gameObject = other;
            collider = other.GetComponent<Collider>();
            rigidbody = other.GetComponent<Rigidbody>();
            contacts = new ContactPoint[] { new ContactPoint(point, normal) };
            this.relativeVelocity = relativeVelocity;
        }

        public Transform transform
        {
            get { return gameObject != null ? gameObject.transform : null; }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                // Only the distance to each collider's transform position is tested, so collider
                // size and shape are ignored in this stub. Unity tests the sphere against the
                // collider's actual shape.
                if (Vector3.Distance(c.transform.position, position) <= radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // Colliders are taken as spheres around their positions; like Unity, a collider the
        // sphere starts inside of is not hit.
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            foreach (Collider c in LiveColliders())
            {
                Vector3 center = c.transform.position;
                float reach = radius + c.approxRadius;
                Vector3 toCenter = center - ray.origin;
                float along = Vector3.Dot(toCenter, ray.direction);
                float miss2 = toCenter.sqrMagnitude - along * along;
                if (miss2 > reach * reach)
                {
                    continue;
                }
                float t = along - Mathf.Sqrt(reach * reach - miss2);
                if (t < 0f || t > maxDistance || (any && t >= hitInfo.distance))
                {
                    continue;
                }
                Vector3 sphereCenter = ray.origin + ray.direction * t;
                Vector3 normal = (sphereCenter - center).normalized;
                hitInfo.distance = t;
                hitInfo.normal = normal;
                hitInfo.point = sphereCenter - normal * radius;
                hitInfo.collider = c;
                any = true;
            }
            return any;
        }

        private static IEnumerable<Collider> LiveColliders()
        {
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c != null && c.enabled)
                    {
                        yield return c;
                    }
                }
            }
        }
    }
}

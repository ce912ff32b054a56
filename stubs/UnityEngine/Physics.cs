// Stand-in for the Unity engine: plain physics, no physics engine. Each fixed step a
// non-kinematic Rigidbody adds gravity (when useGravity), loses velocity to drag, drops frozen axes
// and moves by its velocity; a ConstantForce's torque turns it. Colliders are axis-aligned boxes
// (BoxCollider center and size, other colliders a unit box, scaled by the transform; rotation is
// not applied to the box). Nothing is pushed apart. As in Unity, only pairs in which one collider
// has a Rigidbody on its object or a parent are checked: when a pair starts to overlap,
// OnTriggerEnter goes to the scripts on both objects if one is a trigger, otherwise
// OnCollisionEnter; when a trigger pair stops overlapping, OnTriggerExit. Raycast and Linecast
// test the same boxes, skip a box the ray starts in, and honour layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
            // Unlike Unity, where AddForce has no effect on a kinematic body, this adds to
            // velocity even when isKinematic is set; Step just doesn't move the body while it is
            // kinematic.
            velocity += force;
        }

        /// <summary>Pushes away from the point, less with distance; nothing beyond the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            float d = Vector3.Distance(transform.position, position);
            if (radius > 0 && d > radius) return;
            Vector3 dir = (transform.position - (position - Vector3.up * upwardsModifier)).normalized;
            AddForce(dir * force * (radius > 0 ? 1 - d / radius : 1), mode);
        }

        internal void Step(float dt)
        {
            if (isKinematic || !gameObject.activeInHierarchy) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1 - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            transform.position += velocity * dt;
            ConstantForce cf = GetComponent<ConstantForce>();
            if (cf != null && cf.enabled) angularVelocity += (cf.torque + transform.rotation * cf.relativeTorque) / mass * dt;
            angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
            // Any single rotation freeze flag here zeroes all angular velocity, while Unity
            // freezes only the chosen axes.
            if ((constraints & RigidbodyConstraints.FreezeRotation) != 0) angularVelocity = Vector3.zero;
            if (angularVelocity.sqrMagnitude > 0) transform.rotation = Quaternion.Euler(angularVelocity * dt * Mathf.Rad2Deg) * transform.rotation;
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 torque, relativeTorque;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

        internal virtual Vector3 Center { get { return Vector3.zero; } }
        internal virtual Vector3 Size { get { return Vector3.one; } }

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(Center), s = Vector3.Scale(transform.lossyScale, Size);
            Vector3 h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            min = c - h;
            max = c + h;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 Center { get { return center; } }
        internal override Vector3 Size { get { return size; } }
    }

    public class WheelCollider : Collider
    {
        /// <summary>
        /// Nothing here reads motorTorque or steerAngle, so unlike in Unity they neither drive nor
        /// steer.
        /// </summary>
        public float motorTorque, steerAngle;


        /// <summary>
        /// Gives the collider's own transform pose, unlike Unity, whose pose follows suspension
        /// travel, steering and wheel spin.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;

    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only the built-in layer names are known here, so a layer named in a project's settings
        /// gives -1, where Unity returns its index.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            foreach (Rigidbody r in Engine.bodies.ToList()) r.Step(dt);
            List<Collider> live = Engine.colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            var bounds = live.ToDictionary(c => c, c => { c.Bounds(out Vector3 a, out Vector3 b); return (a, b); });
            var body = live.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<(Collider, Collider)>();
            // Unlike Unity, a kinematic body against a static or kinematic collider still gets
            // OnCollisionEnter here, since only the presence of a Rigidbody is checked.
            foreach (Collider a in live.Where(c => body[c] != null))
            {
                foreach (Collider b in live)
                {
                    if (body[a] == body[b] || (body[b] != null && b.id < a.id)) continue;
                    var (amin, amax) = bounds[a];
                    var (bmin, bmax) = bounds[b];
                    if (amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z)
                        now.Add((a, b));
                }
            }
            var before = touching;
            touching = now;
            foreach (var (a, b) in now.Where(p => !before.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter", new Collision { collider = b });
                    Tell(b, "OnCollisionEnter", new Collision { collider = a });
                }
            }
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)).ToList())
            {
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Tell(a, "OnTriggerExit", b);
                    Tell(b, "OnTriggerExit", a);
                }
            }
            // As in Unity, a collider turned off in the step forgets its contacts: turned on again, it enters anew.
            touching.RemoveWhere(p => !p.Item1.enabled || !p.Item2.enabled || !p.Item1.gameObject.activeInHierarchy || !p.Item2.gameObject.activeInHierarchy);
        }

        /// <summary>The message goes to the collider's object and, when elsewhere, its Rigidbody's.</summary>
        static void Tell(Collider self, string message, object other)
        {
            if (self.destroyed) return;
            Engine.Send(self.gameObject, message, other);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != self.gameObject) Engine.Send(r.gameObject, message, other);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            foreach (Collider c in Engine.colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & layerMask) != 0))
            {
                c.Bounds(out Vector3 min, out Vector3 max);
                float t0 = 0, t1 = maxDistance;
                if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref t0, ref t1) && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref t0, ref t1)
                    && Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref t0, ref t1) && t0 > 0 && (hitInfo.collider == null || t0 < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, distance = t0 };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-8f) return o > min && o < max;
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Max(t0, Math.Min(a, b));
            t1 = Math.Min(t1, Math.Max(a, b));
            return t0 <= t1;
        }
    }
}

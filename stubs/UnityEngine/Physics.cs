// A stand-in for the Unity engine, written for this project: plain physics, only what the scripts and the start use.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public bool isKinematic;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }
    }

    // An axis-aligned box of the given size around its transform's position.
    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Unlike Unity's BoxCollider, the box stays aligned to the world axes whatever the
        /// transform's rotation.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Vector3 normal;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance);
        }

        /// <summary>
        /// Unity also reports the hit point, distance and collider, and can filter by layer. Here
        /// only the normal is filled in, and every enabled collider on an active object is tested.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool found = false;
            float[] o = { origin.x, origin.y, origin.z };
            Vector3 unit = direction.normalized;
            float[] d = { unit.x, unit.y, unit.z };
            foreach(Collider collider in Engine.colliders())
            {
                Vector3 centre = collider.transform.position;
                float[] c = { centre.x, centre.y, centre.z };
                float[] half = { collider.size.x / 2, collider.size.y / 2, collider.size.z / 2 };
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                float[] normal = new float[3];
                bool missed = unit == new Vector3();
                for(int i = 0; i < 3 && !missed; i++)
                {
                    if(d[i] == 0)
                    {
                        missed = Math.Abs(o[i] - c[i]) > half[i];
                        continue;
                    }
                    float t1 = (c[i] - half[i] - o[i]) / d[i];
                    float t2 = (c[i] + half[i] - o[i]) / d[i];
                    if(Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        normal = new float[3];
                        normal[i] = -Math.Sign(d[i]);
                    }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                // A ray that starts inside the box does not hit it; one on a face counts as outside.
                if(!missed && enter >= 0 && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    found = true;
                    hitInfo.normal = new Vector3(normal[0], normal[1], normal[2]);
                }
            }
            return found;
        }
    }
}

// A stand-in for the Unity engine, written for this project: the frame loop that the start drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static RenderTexture screen;

        // One frame: a fixed step (FixedUpdate, then physics), then Update, then OnRenderImage.
        public static void runFrame()
        {
            // This runs exactly one fixed step per frame, unlike Unity, which runs zero or more to
            // keep pace with time.
            foreach(MonoBehaviour behaviour in behaviours())
            {
                call(behaviour, "FixedUpdate");
            }
            physicsStep();
            foreach(MonoBehaviour behaviour in behaviours())
            {
                call(behaviour, "Update");
            }
            RenderTexture picture = new RenderTexture();
            foreach(MonoBehaviour behaviour in behaviours())
            {
                // Any behaviour with OnRenderImage gets the call here, unlike Unity, which calls
                // it only for scripts on cameras.
                if(method(behaviour, "OnRenderImage") != null)
                {
                    RenderTexture destination = new RenderTexture();
                    call(behaviour, "OnRenderImage", picture, destination);
                    picture = destination;
                }
            }
            screen = picture;
            SceneManager.loadPending();
        }

        internal static IEnumerable<Collider> colliders()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        static List<MonoBehaviour> behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        static MethodInfo method(MonoBehaviour behaviour, string name)
        {
            return behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        // Start runs once, before a behaviour's first FixedUpdate or Update, or when its scene loads.
        internal static void start()
        {
            foreach(MonoBehaviour behaviour in behaviours())
            {
                call(behaviour, null);
            }
        }

        static void call(MonoBehaviour behaviour, string name, params object[] arguments)
        {
            if(!behaviour.started)
            {
                behaviour.started = true;
                call(behaviour, "Start");
            }
            MethodInfo found = name == null ? null : method(behaviour, name);
            if(found != null)
            {
                found.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        // Bodies fall, move by their velocity and stop on the top face of a box they move down through.
        static void physicsStep()
        {
            IEnumerable<Collider> boxes = colliders();
            foreach(GameObject o in objects.Where(o => o.activeInHierarchy).ToList())
            {
                Rigidbody body = o.GetComponent<Rigidbody>();
                if(body == null || body.isKinematic)
                {
                    continue;
                }
                body.velocity += Physics.gravity * Time.deltaTime;
                Vector3 from = body.position;
                Vector3 to = from + body.velocity * Time.deltaTime;
                foreach(Collider collider in boxes)
                {
                    Vector3 centre = collider.transform.position;
                    float top = centre.y + collider.size.y / 2;
                    if(collider.gameObject != o && from.y >= top && to.y < top
                        && Math.Abs(to.x - centre.x) <= collider.size.x / 2 && Math.Abs(to.z - centre.z) <= collider.size.z / 2)
                    {
                        to.y = top;
                        body.velocity.y = 0;
                    }
                }
                body.position = to;
            }
        }
    }
}

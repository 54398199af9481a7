// The host's part of the stand-in for the Unity engine: the scene, the frame loop, box overlaps as
// triggers and the scene's serialized values, driven by the example and the tests.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal static readonly List<Object> s_Destroyed = new List<Object>();
        static HashSet<(Collider, Collider)> s_Overlaps = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// One frame: Start on each new enabled MonoBehaviour, the trigger messages, Update on each
        /// enabled MonoBehaviour, then the frame's Destroy calls. Objects made during it start on the next.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var objects = s_Scene.Where(o => o.activeSelf).ToList();
            var behaviours = objects.SelectMany(o => o.m_Components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => b.enabled && !b.m_Started))
            {
                behaviour.m_Started = true;
                Send(behaviour, "Start");
            }
            SendTriggers(objects.SelectMany(o => o.m_Components.OfType<Collider>()).ToList());
            foreach (var behaviour in behaviours.Where(b => b.enabled)) Send(behaviour, "Update");
            Input.EndFrame();

            foreach (var obj in s_Destroyed)
            {
                if (obj is GameObject gameObject) s_Scene.Remove(gameObject);
                else if (obj is Component component) component.gameObject.m_Components.Remove(component);
            }
            s_Destroyed.Clear();
        }

        public static void Clear()
        {
            s_Scene.Clear();
            s_Destroyed.Clear();
            s_Overlaps.Clear();
            Input.EndFrame();
        }

        /// <summary>Sets a field by its name, private ones too, as a scene's serialized value.</summary>
        public static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, Members).SetValue(target, value);

        static void SendTriggers(List<Collider> colliders)
        {
            var overlaps = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; ++i)
            {
                for (int j = i + 1; j < colliders.Count; ++j)
                {
                    if (colliders[i].gameObject != colliders[j].gameObject && Overlap(colliders[i], colliders[j]))
                        overlaps.Add((colliders[i], colliders[j]));
                }
            }
            foreach (var pair in overlaps)
            {
                if (!s_Overlaps.Contains(pair)) SendBoth(pair, "OnTriggerEnter");
                SendBoth(pair, "OnTriggerStay");
            }
            foreach (var pair in s_Overlaps.Where(p => !overlaps.Contains(p))) SendBoth(pair, "OnTriggerExit");
            s_Overlaps = overlaps;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 distance = a.transform.position - b.transform.position, reach = (a.size + b.size) * 0.5f;
            return System.Math.Abs(distance.x) < reach.x && System.Math.Abs(distance.y) < reach.y && System.Math.Abs(distance.z) < reach.z;
        }

        static void SendBoth((Collider, Collider) pair, string message)
        {
            foreach (var behaviour in pair.Item1.gameObject.m_Components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, pair.Item2);
            foreach (var behaviour in pair.Item2.gameObject.m_Components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, pair.Item1);
        }

        /// <summary>Calls the script's own method of that name, private too, as Unity does.</summary>
        static void Send(MonoBehaviour target, string message, params object[] args) =>
            target.GetType().GetMethod(message, Members)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

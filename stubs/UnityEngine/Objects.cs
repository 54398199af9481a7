// A stand-in for the Unity engine's objects and components, written for the scripts in src/. It keeps
// the values the scripts set and read; nothing is rendered, played or simulated beyond box overlaps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Object has no == overload here, so a destroyed object isn't equal to null; in Unity it
    /// compares equal to null once destroyed.
    /// </summary>
    public class Object
    {
        /// <summary>Copies a prefab GameObject, active, with copies of its components.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (original as GameObject).Copy(position, rotation) as T;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Destroying a GameObject here removes only that object from the scene and leaves its
            // children; Unity destroys the children too.
            if (obj != null) Engine.s_Destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> m_Components = new List<Component>();

        public GameObject()
        {
            transform = AddComponent<Transform>();
            Engine.s_Scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only this object's flag changes: its children still run and are found, and no OnEnable
        /// or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : Component => m_Components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// No Awake is ever sent here; Unity calls Awake as the component is added.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        Component Add(Component component)
        {
            component.gameObject = this;
            m_Components.Add(component);
            return component;
        }

        /// <summary>
        /// The copy is always active, and only its own components are copied, shallowly; Unity
        /// keeps the original's active state and clones its children too.
        /// </summary>
        internal GameObject Copy(Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject { tag = tag };
            foreach (var component in m_Components.Where(c => !(c is Transform))) copy.Add(component.Copy());
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.s_Scene.Where(o => o.activeSelf && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>The components of type T on this object and on every object below it.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component =>
            gameObject.m_Components.OfType<T>().Concat(transform.m_Children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();

        public bool CompareTag(string tag) => gameObject.tag == tag;

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.Identity;

        /// <summary>Keeps the world position, as a new parent is set.</summary>
        public Transform parent
        {
            get => m_Parent;
            set
            {
                var worldPosition = position;
                m_Parent?.m_Children.Remove(this);
                m_Parent = value;
                m_Parent?.m_Children.Add(this);
                position = worldPosition;
            }
        }

        /// <summary>The parent's position plus localPosition; the parent's rotation is not applied.</summary>
        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.position + localPosition;
            set => localPosition = m_Parent == null ? value : value - m_Parent.position;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation.Rotate(new Vector3(0f, 0f, 1f));

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation.Rotate(translation);
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        internal AnimatorStateInfo(string name) { m_Name = name; }

        public bool IsName(string name) => m_Name == name;

        /// <summary>A state's tag is its name here.</summary>
        public int tagHash => Animator.StringToHash(m_Name);
    }

    /// <summary>Keeps parameters and one current state; Transitions stands for the controller asset.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string> Transitions = new Dictionary<string, string>();
        Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        string m_State = "";

        /// <summary>
        /// string.GetHashCode can differ from one .NET process to the next; Unity's hashes are
        /// fixed.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        public void Play(string stateName) => m_State = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(m_State);

        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        public int GetInteger(string name) => m_Parameters.TryGetValue(name, out var value) ? (int)value : 0;
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out var value) && (bool)value;
        public void ResetTrigger(string name) => m_Parameters[name] = false;

        public void SetTrigger(string name)
        {
            m_Parameters[name] = true;
            if (Transitions.TryGetValue(name, out var state)) Play(state);
        }

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.m_Parameters = new Dictionary<string, object>(m_Parameters);
            return copy;
        }
    }

    public class Material : Object { }
    public class Texture : Object { }
    public class AudioClip : Object { }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    /// <summary>An axis-aligned box of size around its object's position.</summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public class BoxCollider : Collider { }

    public enum ForceMode { Force }

    /// <summary>Adds up the forces it is given; it moves nothing.</summary>
    public class Rigidbody : Component
    {
        Vector3 m_Force;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => m_Force += force;
        public Vector3 GetAccumulatedForce() => m_Force;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never turns false here; in Unity it does once playback ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<string> s_Down = new HashSet<string>(), s_Up = new HashSet<string>();

        /// <summary>GetButtonDown or GetButtonUp answers true on the next frame.</summary>
        public static void SetButton(string buttonName, bool down) => (down ? s_Down : s_Up).Add(buttonName);

        public static bool GetButtonDown(string buttonName) => s_Down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => s_Up.Contains(buttonName);

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Component
    {
        public Texture texture;
    }
}

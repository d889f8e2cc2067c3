// Stand-in for the Unity engine's scene (Object, GameObject, Component, Transform, MonoBehaviour)
// and its game loop (Engine.Step, host-side). Unity can't run here; this keeps just the members
// the mod calls, behaving as Unity does where the mod relies on it. No physics simulation, no
// rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using MelonLoader;
using UnhollowerRuntimeLib;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // False for null and for destroyed objects, as in Unity.
        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        // Takes effect at the end of the frame. The mod destroys only whole objects.
        public static void Destroy(Object obj)
        {
            // Passing a component or an asset throws InvalidCastException here, while Unity's
            // Destroy also accepts those and removes just that component or asset.
            var go = (GameObject)obj;
            if (!Engine.pendingDestroy.Contains(go)) Engine.pendingDestroy.Add(go);
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject>() gives an empty
            // array here, while Unity returns the active game objects.
            return Engine.scene.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        // Copies the whole hierarchy: engine and game components keep their values, the mod's
        // components are made anew through their constructor (as under Il2Cpp), then Awake runs.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var created = new List<MonoBehaviour>();
            // The original must be a GameObject: a component throws InvalidCastException here,
            // where Unity copies its whole object and returns the copied component.
            GameObject copy = Copy((GameObject)(Object)original, null, created);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.parent = parent;
            foreach (var mb in created) Engine.Call(mb, "Awake");
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject source, Transform parent, List<MonoBehaviour> created)
        {
            var copy = new GameObject(source.name);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                Component clone;
                if (c is MonoBehaviour && GameObject.IsModType(c.GetType()))
                    created.Add((MonoBehaviour)(clone = (Component)Activator.CreateInstance(c.GetType(), IntPtr.Zero)));
                else
                    clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in source.transform.children) Copy(child.gameObject, copy.transform, created);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.scene.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        internal static bool IsModType(Type t) { return t.Assembly != typeof(GameObject).Assembly; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Mod types must be registered first, as under Il2Cpp; Awake runs at once.
        public Component AddComponent(Type t)
        {
            Component c;
            if (IsModType(t))
            {
                if (!ClassInjector.registered.Contains(t) && !t.IsDefined(typeof(RegisterTypeInIl2Cpp), false))
                    throw new InvalidOperationException(t.Name + " was not registered in Il2Cpp");
                c = (Component)Activator.CreateInstance(t, IntPtr.Zero);
            }
            else c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.Call((MonoBehaviour)c, "Awake");
            return c;
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() where T : Component
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        // Calls the method on every component that has it (the host delivers collisions this way).
        public void SendMessage(string methodName, object value)
        {
            // Every component is searched here, not only MonoBehaviours, and a missing receiver is
            // skipped without a word, where Unity's SendMessage logs an error by default.
            foreach (var c in components.ToArray())
            {
                MethodInfo m = Engine.Method(c.GetType(), methodName);
                if (m != null) Engine.Invoke(m, c, new[] { value });
            }
        }

        public static GameObject Find(string name)
        {
            // The name must match in full; Unity's Find also takes a path of names joined by
            // slashes.
            return Engine.scene.FirstOrDefault(g => !g.destroyed && g.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

        internal virtual Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        public MonoBehaviour(IntPtr pointer) { }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Engine.Invocation { method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public bool IsInvoking(string methodName) { return invokes.Any(i => i.method == methodName); }

        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Setting the parent keeps the world pose; children keep their order.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public Vector3 position
        {
            // A parent's scale is left out of these conversions, so a scaled parent places its
            // children differently than in Unity, where the parent's scale also scales the child's
            // local position.
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        // About the local axes, in degrees.
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    }

    // Host side: the game loop that Unity runs. Each frame: Start before a component's first
    // Update, Update, FixedUpdate (one fixed step a frame), due invokes, then pending destroys.
    public static class Engine
    {
        /// <summary>
        /// Each frame lasts exactly this much game time, so deltaTime and fixedDeltaTime are always
        /// equal; in Unity deltaTime varies with the frame rate, while 0.02 is its default fixed
        /// step.
        /// </summary>
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        static long frames;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal class Invocation { public string method; public float due; public float repeat; }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
        }

        public static void Step()
        {
            Time.deltaTime = Time.fixedDeltaTime = FrameTime;
            Time.time = ++frames * FrameTime;
            foreach (var mb in Behaviours())
            {
                if (!mb.started) { mb.started = true; Call(mb, "Start"); }
                Call(mb, "Update");
            }
            // Unity runs FixedUpdate before Update, as many times as fixed steps fit in the frame
            // (possibly none); here it runs once per frame, after Update.
            foreach (var mb in Behaviours()) Call(mb, "FixedUpdate");
            foreach (var mb in Behaviours())
                foreach (var inv in mb.invokes.Where(i => i.due < Time.time + FrameTime / 2).ToArray())
                {
                    if (!mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.due += inv.repeat; else mb.invokes.Remove(inv);
                    Call(mb, inv.method, true);
                }
            foreach (var go in pendingDestroy.ToArray()) Remove(go);
            pendingDestroy.Clear();
        }

        // Removes every scene object at once (a map load replaces the scene).
        public static void Clear()
        {
            foreach (var go in scene.ToArray()) Remove(go);
            pendingDestroy.Clear();
        }

        static MonoBehaviour[] Behaviours()
        {
            return scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
        }

        static void Remove(GameObject go)
        {
            go.transform.parent?.children.Remove(go.transform);
            foreach (var child in go.transform.children.ToArray()) Remove(child.gameObject);
            go.destroyed = true;
            scene.Remove(go);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m;
        }

        // Rethrows what the called method threw, not the reflection wrapper.
        internal static void Invoke(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Call(MonoBehaviour mb, string name, bool required = false)
        {
            if (mb.destroyed || mb.gameObject.destroyed) return;
            MethodInfo m = Method(mb.GetType(), name);
            if (m != null) Invoke(m, mb, null);
            else if (required) throw new MissingMethodException(mb.GetType().Name, name);
        }
    }
}

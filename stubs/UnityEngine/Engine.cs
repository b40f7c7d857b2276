// The stand-in engine's own addition, not a Unity API: the frame driver and scene services that
// the Unity player would run. A host calls Engine.RunFrame(seconds) to run one frame (Start,
// Update, coroutines, pending Destroy), Engine.SetField to give a component the values a scene
// file would, and Engine.Reset to start an empty scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Runs one frame of the given length in seconds.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            // Unlike the Unity player, a frame here calls no FixedUpdate, LateUpdate or OnGUI;
            // only Start, Update, coroutine steps and pending destroys run.
            Time.Advance(seconds);
            foreach (Behaviour b in LiveBehaviours())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    // A Start written as an IEnumerator hands back its enumerator unused, so its
                    // body never runs, whereas Unity runs such a Start as a coroutine.
                    Invoke(b, "Start");
                }
            }
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.started && Runs(b))
                {
                    Invoke(b, "Update");
                }
            }
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b is MonoBehaviour mb && b.gameObject.activeInHierarchy)
                {
                    foreach (Coroutine c in mb.coroutines.ToArray())
                    {
                        if (!c.done && !mb.destroyed && c.Ready)
                        {
                            c.Step();
                        }
                    }
                    mb.coroutines.RemoveAll(c => c.done);
                }
            }
            DestroyPending();
            Input.EndFrame();
        }

        /// <summary>
        /// Removes every object and starts the clock and the input anew.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    QueueDestroy(go);
                }
            }
            DestroyPending();
            objects.Clear();
            Time.Reset();
            Input.EndFrame();
            Input.touches = new Touch[0];
            Input.mousePosition = Vector3.zero;
        }

        /// <summary>
        /// Sets a field as a scene file would, private [SerializeField] fields included.
        /// </summary>
        public static void SetField(object target, string fieldName, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(fieldName, InstanceMembers | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b && b.awoken && !b.destroyed)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
            {
                Activate(go);
            }
            else if (wasActive && !now)
            {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Awaken(c);
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    Disable(b);
                }
                if (c is MonoBehaviour mb)
                {
                    mb.coroutines.Clear();
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                // A child inactive in itself was already disabled.
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                Enable(b);
            }
        }

        internal static void Enable(Behaviour b)
        {
            b.enableCalled = true;
            Invoke(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            b.enableCalled = false;
            Invoke(b, "OnDisable");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            if (!_methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(name, InstanceMembers | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _methods[key] = method;
            }
            return method;
        }

        internal static void Invoke(Component c, string name)
        {
            MethodInfo method = FindMethod(c.GetType(), name);
            if (method != null)
            {
                Call(c, method, null);
            }
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the script's own exception makes it leave RunFrame and skip the rest
                // of the frame, pending destroys and input reset included, whereas Unity logs an
                // exception from a message and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !_pendingDestroy.Contains(obj))
            {
                _pendingDestroy.Add(obj);
            }
        }

        static void DestroyPending()
        {
            while (_pendingDestroy.Count > 0)
            {
                Object obj = _pendingDestroy[0];
                _pendingDestroy.RemoveAt(0);
                if (obj.destroyed)
                {
                    continue;
                }
                if (obj is GameObject go)
                {
                    DestroyNow(go);
                    go.transform.parent?._children.Remove(go.transform);
                }
                else if (obj is Component c)
                {
                    // A queued Transform is destroyed and removed here like any other component,
                    // whereas Unity refuses to destroy a Transform and leaves it in place.
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
                else
                {
                    obj.destroyed = true;
                }
            }
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform._children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enableCalled)
                {
                    Disable(b);
                }
                if (b.awoken)
                {
                    Invoke(b, "OnDestroy");
                }
                if (b is MonoBehaviour mb)
                {
                    mb.coroutines.Clear();
                }
            }
            c.destroyed = true;
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    return go;
                }
                Component c = go.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        internal static Camera MainCamera()
        {
            foreach (GameObject go in objects)
            {
                var camera = go.GetComponent<Camera>();
                if (go.tag == "MainCamera" && camera != null && camera.enabled && go.activeInHierarchy)
                {
                    return camera;
                }
            }
            return null;
        }

        internal static void ApplySerializerDefaults(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceMembers | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) &&
                                      !f.IsNotSerialized && !f.IsInitOnly;
                    if (!serialized || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                    {
                        f.SetValue(target, "");
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract &&
                             (ft.IsSerializable || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) &&
                             ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        f.SetValue(target, Activator.CreateInstance(ft));
                    }
                }
            }
        }

        /// <summary>
        /// Instantiate: clones the hierarchy with its components' fields, references into the
        /// hierarchy pointing at the clones, places it at the scene root and activates it.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source)
                {
                    CopyFields(source, (Component)pair.Value, map);
                }
            }
            clone.name = original.name + "(Clone)";
            clone.SetActive(false);
            clone.transform.localPosition = original.transform.position;
            if (original.activeSelf)
            {
                clone.SetActive(true);
            }
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            foreach (Component c in original.components)
            {
                Component cc;
                if (c is Transform)
                {
                    if (c.GetType() != typeof(Transform))
                    {
                        copy.AddComponent(c.GetType());
                    }
                    cc = copy._transform;
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc._gameObject = copy;
                    copy.components.Add(cc);
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).enabled = b.enabled;
                }
                map[c] = cc;
            }
            foreach (Transform child in original.transform._children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform._parent = copy.transform;
                copy.transform._children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceMembers | BindingFlags.DeclaredOnly))
                {
                    // Every instance field not marked NonSerialized or readonly is copied, private
                    // fields without SerializeField too, whereas Unity's Instantiate carries over
                    // only serialized fields.
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsStatic)
                    {
                        continue;
                    }
                    object value = f.GetValue(source);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    f.SetValue(target, value);
                }
            }
        }
    }
}

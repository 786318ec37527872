// Stand-in for the Unity engine (UnityEngine with its Networking, Rendering and SceneManagement parts) and the
// game's ChildLocator: a plain object tree with Unity's life cycle, vector math, physics queries by geometry and
// a placeholder asset bundle reader. It is not the engine; the host drives it through Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Engine
    {
        internal static readonly List<Component> live = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static event Action<string, string> Reported;
        public static event Action AfterStep;

        public static void Report(string kind, string text)
        {
            Reported?.Invoke(kind, text);
        }

        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name) { prefabRoot = true };
        }

        public static GameObject ClonePrefab(GameObject original, string name)
        {
            var clone = (GameObject)Clone(original, new Dictionary<object, object>());
            clone.prefabRoot = true;
            clone.name = name;
            return clone;
        }

        public static IEnumerable<GameObject> LiveObjects => live.Select(c => c.transform.root.gameObject).Distinct().ToList();

        public static List<T> FindLive<T>()
        {
            return live.Where(IsActive).OfType<T>().ToList();
        }

        /// <summary>
        /// Each call runs exactly one FixedUpdate pass and one Update pass, unlike Unity, which may
        /// run several fixed steps per frame or none. Bodies move by velocity and a fixed gravity
        /// alone, with no collisions.
        /// </summary>
        public static void Step()
        {
            foreach (var c in live.ToArray())
            {
                if (IsActive(c) && c is Behaviour && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            Run("FixedUpdate");
            foreach (var body in live.OfType<Rigidbody>().ToArray())
            {
                if (IsActive(body) && !body.isKinematic)
                {
                    if (body.useGravity)
                    {
                        body.velocity += Vector3.down * (9.81f * Time.fixedDeltaTime);
                    }
                    body.transform.position += body.velocity * Time.fixedDeltaTime;
                }
            }
            Run("Update");
            Input.pressed.Clear();
            AfterStep?.Invoke();
        }

        public static void Clear()
        {
            foreach (var root in LiveObjects)
            {
                Object.Destroy(root);
            }
        }

        static void Run(string message)
        {
            foreach (var c in live.ToArray())
            {
                if (c.started && IsActive(c))
                {
                    Send(c, message);
                }
            }
        }

        internal static bool IsActive(Component c)
        {
            return c.live && c.gameObject.activeInHierarchy && (c is Behaviour b ? b.enabled : !(c is Collider col) || col.enabled);
        }

        internal static void Send(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Report("error", $"{c.GetType().Name}.{message}: {e.InnerException.GetType().Name}: {e.InnerException.Message} {e.InnerException.StackTrace?.Split('\n').FirstOrDefault()?.Trim()}");
            }
        }

        internal static void Refresh(Component c)
        {
            if (c is Transform || c.destroyed)
            {
                return;
            }
            if (c.live && c.gameObject.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool active = IsActive(c) && c.awoken;
            if (active && !c.enabledState)
            {
                c.enabledState = true;
                Send(c, "OnEnable");
            }
            else if (!active && c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
        }

        internal static void SetLive(GameObject go, bool value)
        {
            var all = go.GetComponentsInChildren<Component>(true);
            foreach (var c in all)
            {
                if (c is Transform || c.live == value)
                {
                    continue;
                }
                c.live = value;
                if (value)
                {
                    live.Add(c);
                }
                else
                {
                    live.Remove(c);
                }
            }
            foreach (var c in all)
            {
                Refresh(c);
            }
        }

        internal static void Remove(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
            c.live = false;
            live.Remove(c);
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>();
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clone = (GameObject)Clone(source, map);
            clone.name = source.name + "(Clone)";
            clone.prefabRoot = false;
            if (parent)
            {
                clone.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            if (clone.IsLive)
            {
                SetLive(clone, true);
            }
            return (T)map[original];
        }

        static Object Clone(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<(Component, Component)>();
            var root = CloneObjects(source, null, map, pairs);
            foreach (var (from, to) in pairs)
            {
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        // Reference-typed fields other than Unity objects, strings, arrays and
                        // List<> go through Remap and come back as the same instance. So a clone
                        // shares a serializable class or a dictionary with its original, where
                        // Unity's serialization gives the clone its own copy of a serializable
                        // class.
                        if (!f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        {
                            f.SetValue(to, Remap(f.GetValue(from), map));
                        }
                    }
                }
            }
            return root;
        }

        static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { layer = source.layer, activeSelfField = source.activeSelfField, prefabRoot = true };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.parentField = parent;
            parent?.children.Add(go.transform);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in source.transform.children.ToArray())
            {
                CloneObjects(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Remap(item, map));
                    }
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType && !type.IsPrimitive && !type.IsEnum)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.FieldType.IsPrimitive)
                    {
                        f.SetValue(value, Remap(f.GetValue(value), map));
                    }
                }
            }
            return value;
        }
    }

    public partial class Object
    {
        static int nextId;
        int id;
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public int GetInstanceID()
        {
            return id == 0 ? id = ++nextId : id;
        }

        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = 0;
            return copy;
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aMissing = !a, bMissing = !b;
            return aMissing || bMissing ? aMissing && bMissing : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        public override string ToString()
        {
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, null, position, rotation);
        }

        /// <summary>
        /// Takes effect at once: OnDisable and OnDestroy run, and the object tests false before the
        /// call returns. Unity's Destroy waits until the end of the frame, which is why
        /// DestroyImmediate behaves the same as this here. Destroying a Transform is silently
        /// ignored here, while Unity refuses it with an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            switch (obj)
            {
                case null:
                    return;
                case GameObject go:
                    go.transform.SetParent(null, false);
                    foreach (var c in go.GetComponentsInChildren<Component>(true))
                    {
                        Engine.Remove(c);
                    }
                    foreach (var t in go.GetComponentsInChildren<Transform>(true))
                    {
                        t.gameObject.destroyed = true;
                    }
                    break;
                case Transform _:
                    return;
                case Component c:
                    Engine.Remove(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool prefabRoot;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this });
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsLive => !destroyed && !transform.root.gameObject.prefabRoot;

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
            {
                return;
            }
            activeSelfField = value;
            foreach (var c in GetComponentsInChildren<Component>(true))
            {
                Engine.Refresh(c);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (IsLive)
            {
                c.live = true;
                Engine.live.Add(c);
                Engine.Refresh(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, result, includeInactive);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            result.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, result, includeInactive);
            }
        }

        /// <summary>
        /// Walks up through inactive objects too, whereas Unity's version without arguments only
        /// finds components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }
    }

    public partial class Component : Object
    {
        internal GameObject go;
        internal bool live, awoken, started, enabledState;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public partial class Behaviour : Component
    {
        [SerializeField]
        bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                enabledField = value;
                Engine.Refresh(this);
            }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        /// <summary>
        /// Only constructs the object, whereas Unity's CreateInstance also calls Awake and OnEnable
        /// on it.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }

    public partial class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentField;
            set => SetParent(value, true);
        }

        public Transform root => parentField == null ? this : parentField.root;

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool wasLive = gameObject.IsLive;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            parentField?.children.Remove(this);
            parentField = newParent;
            newParent?.children.Add(this);
            if (newParent == null)
            {
                gameObject.prefabRoot = !wasLive;
            }
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScale = newParent == null ? s : Vector3.Divide(s, newParent.lossyScale);
            }
            if (gameObject.IsLive != wasLive)
            {
                Engine.SetLive(gameObject, !wasLive);
            }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t?.children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentField == null ? p : parentField.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = parentField == null ? point : parentField.InverseTransformPoint(point);
            return Vector3.Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => Mathf.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : zero;

        public void Normalize()
        {
            this = normalized;
        }

        public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => Mathf.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Magnitude(Vector3 v) => v.magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        public static float Angle(Vector3 a, Vector3 b) => Mathf.Acos(Mathf.Clamp(Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;

        /// <summary>
        /// Drops trailing zeros: (1, 0.5, 0) prints as "(1, 0.5, 0)", where Unity prints a fixed
        /// number of decimals for every component.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var n = axis.normalized;
            float h = angle * Mathf.Deg2Rad / 2, s = Mathf.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
        }

        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            get
            {
                float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
                float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m20 = 2 * (x * z - w * y), m00 = 1 - 2 * (y * y + z * z);
                float ex = Mathf.Asin(Mathf.Clamp(-m12, -1, 1)), ey, ez;
                if (Math.Abs(m12) < 0.9999f)
                {
                    ey = Mathf.Atan2(m02, m22);
                    ez = Mathf.Atan2(m10, m11);
                }
                else
                {
                    ey = Mathf.Atan2(-m20, m00);
                    ez = 0;
                }
                return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
            }
        }

        static float Wrap(float angle) => (angle % 360 + 360) % 360;

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            var f = forward.normalized;
            if (f == Vector3.zero)
            {
                return identity;
            }
            var r = Vector3.Cross(upwards, f).normalized;
            if (r == Vector3.zero)
            {
                r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f).normalized;
                r = Vector3.Cross(r, f).normalized;
            }
            var u = Vector3.Cross(f, r);
            return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
        }

        static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
        {
            float trace = m00 + m11 + m22;
            if (trace > 0)
            {
                float s = Mathf.Sqrt(trace + 1) * 2;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4);
            }
            if (m00 > m11 && m00 > m22)
            {
                float s = Mathf.Sqrt(1 + m00 - m11 - m22) * 2;
                return new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            if (m11 > m22)
            {
                float s = Mathf.Sqrt(1 + m11 - m00 - m22) * 2;
                return new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s);
            }
            float t = Mathf.Sqrt(1 + m22 - m00 - m11) * 2;
            return new Quaternion((m02 + m20) / t, (m12 + m21) / t, t / 4, (m10 - m01) / t);
        }

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            var axis = Vector3.Cross(from, to);
            float angle = Vector3.Angle(from, to);
            if (axis.sqrMagnitude < 1e-10f)
            {
                if (angle < 90)
                {
                    return identity;
                }
                axis = Vector3.Cross(Math.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up, from);
            }
            return AngleAxis(angle, axis);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return n == 0 ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        public static float Angle(Quaternion a, Quaternion b) => Mathf.Acos(Math.Min(Math.Abs(Dot(a, b)), 1)) * 2 * Mathf.Rad2Deg;

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float dot = Dot(a, b);
            if (dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa = 1 - t, wb = t;
            if (dot < 0.9995f)
            {
                float theta = Mathf.Acos(dot), sin = Mathf.Sin(theta);
                wa = Mathf.Sin((1 - t) * theta) / sin;
                wb = Mathf.Sin(t * theta) / sin;
            }
            var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            float n = Mathf.Sqrt(Dot(q, q));
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public static class Mathf
    {
        public static readonly float Epsilon = float.Epsilon;
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180;
        public const float Rad2Deg = 180 / PI;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Asin(float f) => (float)Math.Asin(f);
        public static float Acos(float f) => (float)Math.Acos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with a constant, so every run draws the same sequence, unlike Unity, which seeds
        /// differently each run unless InitState is called. Range never returns max because
        /// NextDouble stays below 1, while Unity's float Range includes max.
        /// </summary>
        static System.Random random = new System.Random(1);
        public static float value => (float)random.NextDouble();
        public static float Range(float min, float max) => min + value * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Defaults to 1/60 s, not Unity's 0.02 s.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        /// <summary>
        /// Always equals fixedDeltaTime, even in Update, whereas Unity gives the frame time outside
        /// FixedUpdate.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public enum RigidbodyConstraints
    {
        None
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous
    }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Mass, drag, solver, interpolation, collision mode and constraint settings are only
        /// stored. Engine.Step reads just velocity, useGravity and isKinematic, and uses a fixed
        /// gravity of 9.81 downward.
        /// </summary>
        public float mass = 1, drag, angularDrag = 0.05f, maxDepenetrationVelocity, sleepThreshold, maxAngularVelocity = 7;
        public int solverIterations = 6, solverVelocityIterations = 1;
        public bool useGravity = true, isKinematic;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;
    }

    public abstract partial class Collider : Component
    {
        public bool enabled = true;

        public abstract Vector3 ClosestPoint(Vector3 point);

        internal abstract (Vector3 center, float radius) Bounds();
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius => radius * MaxScale(transform.lossyScale);

        internal static float MaxScale(Vector3 s) => Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));

        public override Vector3 ClosestPoint(Vector3 point)
        {
            var c = transform.TransformPoint(center);
            var d = point - c;
            return d.magnitude <= WorldRadius ? point : c + d.normalized * WorldRadius;
        }

        internal override (Vector3, float) Bounds() => (transform.TransformPoint(center), WorldRadius);
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;

        (Vector3 a, Vector3 b, float r) Segment()
        {
            // Radius and height both scale by the largest of the three lossy scale axes. Unity
            // scales the radius by the larger of the two axes across the capsule and the height by
            // its own axis, so the shapes differ under non-uniform scale.
            float scale = SphereCollider.MaxScale(transform.lossyScale), r = radius * scale;
            var axis = transform.rotation * (direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward);
            var c = transform.TransformPoint(center);
            var half = axis * Math.Max(0, height * scale / 2 - r);
            return (c - half, c + half, r);
        }

        public override Vector3 ClosestPoint(Vector3 point)
        {
            var (a, b, r) = Segment();
            var ab = b - a;
            float t = ab.sqrMagnitude < 1e-10f ? 0 : Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude);
            var c = a + ab * t;
            var d = point - c;
            return d.magnitude <= r ? point : c + d.normalized * r;
        }

        internal override (Vector3, float) Bounds()
        {
            var (a, b, r) = Segment();
            return ((a + b) / 2, (b - a).magnitude / 2 + r);
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Vector3 ClosestPoint(Vector3 point)
        {
            var p = transform.InverseTransformPoint(point) - center;
            var h = size / 2;
            p = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
            return transform.TransformPoint(p + center);
        }

        internal override (Vector3, float) Bounds() => (transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale).magnitude / 2);
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int layerMask) => Engine.FindLive<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
        }

        /// <summary>
        /// Tests only the collider's point closest to the box center. A collider that reaches into
        /// a box corner while its nearest point lies outside past a face is therefore missed. Unity
        /// tests the real overlap of the shapes.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            var inverse = Quaternion.Inverse(orientation);
            return Colliders(layerMask).Where(c =>
            {
                var p = inverse * (c.ClosestPoint(center) - center);
                return Math.Abs(p.x) <= halfExtents.x && Math.Abs(p.y) <= halfExtents.y && Math.Abs(p.z) <= halfExtents.z;
            }).ToArray();
        }

        /// <summary>
        /// Marches along the ray in 0.02-unit steps near each collider's bounding sphere and counts
        /// a hit within radius plus one step. Distances and points are therefore only accurate to
        /// about a step, and a zero-radius Raycast still hits a collider that passes within 0.02 of
        /// the ray, where Unity computes exact contacts. Results are sorted by distance here; Unity
        /// leaves the order of SphereCastAll undefined.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
            {
                var (center, r) = c.Bounds();
                float along = Vector3.Dot(center - ray.origin, ray.direction);
                float off = (ray.GetPoint(along) - center).magnitude, reach = r + radius;
                if (off > reach)
                {
                    continue;
                }
                float span = Mathf.Sqrt(reach * reach - off * off), step = 0.02f;
                for (float t = Math.Max(0, along - span - step); t <= Math.Min(maxDistance, along + span + step); t += step)
                {
                    var p = ray.GetPoint(t);
                    var closest = c.ClosestPoint(p);
                    if ((closest - p).magnitude <= radius + step)
                    {
                        var normal = (p - closest).normalized;
                        hits.Add(new RaycastHit { point = closest, normal = normal == Vector3.zero ? -ray.direction : normal, distance = t, collider = c });
                        break;
                    }
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = SphereCastAll(ray, radius, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(ray, 0, out hitInfo, maxDistance, layerMask);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down)
            {
                held.Remove(key);
            }
        }

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public partial class Shader : Object
    {
    }

    public partial class Texture : Object
    {
    }

    public partial class Texture2D : Texture
    {
    }

    public partial class Sprite : Object
    {
        public Texture2D texture;
    }

    public partial class Material : Object
    {
        public Shader shader;
        Dictionary<string, object> properties = new Dictionary<string, object>();
        HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            properties = new Dictionary<string, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
            name = source.name;
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        internal override Object CloneAsset() => new Material(this);
        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.TryGetValue(name, out var v) ? (Texture)v : null;
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public partial class Renderer : Component
    {
        public Material sharedMaterial;

        /// <summary>
        /// Gets and replaces the shared material itself, so edits reach every renderer that uses
        /// it. Unity's getter first gives the renderer its own copy.
        /// </summary>
        public Material material
        {
            get => sharedMaterial;
            set => sharedMaterial = value;
        }
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashes = new Dictionary<int, string>();
        [NonSerialized]
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized]
        public Dictionary<int, string> played = new Dictionary<int, string>();
        [NonSerialized]
        public List<string> layers = new List<string>();

        /// <summary>
        /// A simple polynomial hash, so the ids it returns do not match those of Unity's
        /// StringToHash.
        /// </summary>
        public static int StringToHash(string name)
        {
            int hash = name.Aggregate(17, (h, ch) => h * 31 + ch);
            hashes[hash] = name;
            return hash;
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetFloat(int id, float value) => parameters[hashes.TryGetValue(id, out var n) ? n : id.ToString()] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public bool GetTrigger(string name) => GetBool(name);

        /// <summary>
        /// An unknown name is added and gets a new index, where Unity returns -1.
        /// </summary>
        public int GetLayerIndex(string layerName)
        {
            if (!layers.Contains(layerName))
            {
                layers.Add(layerName);
            }
            return layers.IndexOf(layerName);
        }

        /// <summary>
        /// Only records the state name for each layer. No state machine runs, and parameters set
        /// above are just stored.
        /// </summary>
        public void Play(string stateName, int layer) => played[layer] = stateName;
    }

    public partial class AnimationState
    {
        public float length, time;
    }

    public partial class Animation : Behaviour, IEnumerable
    {
        public AnimationState[] states = new AnimationState[0];
        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public partial class AnimationCurve
    {
        public float timeStart, valueStart, timeEnd, valueEnd;
        public bool smooth;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var curve = Linear(timeStart, valueStart, timeEnd, valueEnd);
            curve.smooth = true;
            return curve;
        }
    }

    public partial class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        public T LoadAsset<T>(string name) where T : Object
        {
            return assets.OfType<T>().FirstOrDefault(a => a.name == name);
        }

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            var stack = new List<GameObject>();
            foreach (var raw in new StreamReader(stream).ReadToEnd().Split('\n'))
            {
                var line = raw.TrimEnd();
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart().Length) / 2;
                var words = line.Trim().Split(' ');
                stack.RemoveRange(depth, stack.Count - depth);
                var owner = depth > 0 ? stack[depth - 1] : null;
                switch (words[0])
                {
                    case "Sprite":
                        bundle.assets.Add(new Sprite { name = words[1], texture = new Texture2D { name = words[1] } });
                        break;
                    case "Texture":
                        bundle.assets.Add(new Texture2D { name = words[1] });
                        break;
                    case "Shader":
                        bundle.assets.Add(new Shader { name = words[1] });
                        break;
                    case "Material":
                        bundle.assets.Add(new Material((Shader)null) { name = words[1], mainTexture = new Texture2D { name = words[1] } });
                        break;
                    case "GameObject":
                        var go = owner ? new GameObject(words[1]) : Engine.NewPrefab(words[1]);
                        if (owner)
                        {
                            go.transform.SetParent(owner.transform, false);
                        }
                        else
                        {
                            bundle.assets.Add(go);
                        }
                        for (int i = 2; i < words.Length; i++)
                        {
                            if (words[i] == "at")
                            {
                                go.transform.localPosition = new Vector3(Parse(words[i + 1]), Parse(words[i + 2]), Parse(words[i + 3]));
                                i += 3;
                            }
                            else if (words[i].StartsWith("@"))
                            {
                                var locator = go.GetComponentInParent<ChildLocator>();
                                locator.transformPairs = locator.transformPairs.Append(new ChildLocator.NameTransformPair { name = words[i].Substring(1), transform = go.transform }).ToArray();
                            }
                        }
                        stack.Add(go);
                        break;
                    case "+":
                        var component = owner.AddComponent(FindType(words[1]));
                        if (component is Renderer renderer)
                        {
                            renderer.sharedMaterial = new Material((Shader)null) { name = owner.name, mainTexture = new Texture2D { name = owner.name } };
                        }
                        foreach (var setting in words.Skip(2).Select(w => w.Split('=')))
                        {
                            var field = component.GetType().GetField(setting[0]);
                            field.SetValue(component, field.FieldType == typeof(AnimationState[])
                                ? setting[1].Split(',').Select(s => new AnimationState { length = Parse(s.Split(':')[1]) }).ToArray()
                                : Convert.ChangeType(setting[1], field.FieldType, CultureInfo.InvariantCulture));
                        }
                        break;
                }
            }
            return bundle;
        }

        static float Parse(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try
                {
                    return a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.Types.Where(t => t != null).ToArray();
                }
            }).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }
    }
}

public partial class ChildLocator : UnityEngine.MonoBehaviour
{
    [Serializable]
    public struct NameTransformPair
    {
        public string name;
        public UnityEngine.Transform transform;
    }

    public NameTransformPair[] transformPairs = new NameTransformPair[0];

    public UnityEngine.Transform FindChild(string childName)
    {
        return transformPairs.FirstOrDefault(p => p.name == childName).transform;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManager
    {
    }
}

namespace UnityEngine.Networking
{
    /// <summary>
    /// Only marks methods. With no networking here, calling such a method just runs it locally,
    /// unlike UNet, where a client's call is sent to the server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public struct NetworkInstanceId
    {
        public uint Value;

        public NetworkInstanceId(uint value)
        {
            Value = value;
        }

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.Value == b.Value;
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.Value != b.Value;
        public override bool Equals(object other) => other is NetworkInstanceId id && id.Value == Value;
        public override int GetHashCode() => (int)Value;
    }

    public static class NetworkServer
    {
        /// <summary>
        /// Always true, as if a server were running, whereas in Unity it is true only while the
        /// server is active.
        /// </summary>
        public static bool active => true;

        /// <summary>
        /// Only reports the object's name and position, and nothing reaches clients as it would
        /// with Unity's Spawn.
        /// </summary>
        public static void Spawn(GameObject obj)
        {
            Engine.Report("spawn", $"{obj.name} at {obj.transform.position}");
        }
    }

    public partial class NetworkIdentity : MonoBehaviour
    {
        public bool localPlayerAuthority;
    }

    public partial class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Taken from the GameObject's instance ID and present before any spawn, whereas UNet
        /// assigns netId when the object is spawned.
        /// </summary>
        public NetworkInstanceId netId => new NetworkInstanceId((uint)gameObject.GetInstanceID());
    }
}

// Stand-in for the game engine's object model (UnityEngine): objects, components, behaviours and transforms.
// No rendering; Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => alive(a) || alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => alive(o);
        public override bool Equals(object o) => o is Object b ? this == b : o == null && !alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) => Host.QueueDestroy(obj, t);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go)
                return Host.Clone(go, out _);
            var c = (Component)original;
            Host.Clone(c.gameObject, out var map);
            return (Object)map[c];
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        internal bool prefab;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Host.objects.Add(this);
            AddComponent(typeof(Transform));
            foreach (var t in types)
                AddComponent(t);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !transform.root.gameObject.prefab;

        public void SetActive(bool value)
        {
            if (value == self)
                return;
            bool was = activeInHierarchy;
            self = value;
            Host.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null)
                    AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform.
                var old = transform;
                transform = t;
                if (old != null)
                {
                    t.CopyFrom(old);
                    components.Remove(old);
                    old.destroyed = true;
                }
                components.Insert(0, c);
                return c;
            }
            components.Add(c);
            Host.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.Walk().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                found |= Host.Call(b, methodName, value == null ? new object[0] : new[] { value }, out _);
            if (!found)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => Host.Scene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                if (this is MonoBehaviour m && m.awake && gameObject.activeInHierarchy)
                    Host.Call(m, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => on && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Host.coroutines.RemoveAll(c => c.owner == this);
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.Item1 == this && i.Item2 == methodName);
        public bool IsInvoking(string methodName) => Host.invokes.Any(i => i.Item1 == this && i.Item2 == methodName);
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 pos, scale = Vector3.one;
        Quaternion rot = Quaternion.identity;

        internal void CopyFrom(Transform t)
        {
            (up, pos, scale, rot) = (t.up, t.pos, t.scale, t.rot);
            children.AddRange(t.children);
            if (up != null)
                up.children[up.children.IndexOf(t)] = this;
        }

        internal IEnumerable<GameObject> Walk() => new[] { gameObject }.Concat(children.SelectMany(c => c.Walk()));

        public Transform parent
        {
            get => up;
            set => SetParent(value);
        }

        public Transform root => up == null ? this : up.root;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 wp = position;
            Quaternion wr = rotation;
            bool was = gameObject.activeInHierarchy;
            up?.children.Remove(this);
            up = p;
            p?.children.Add(this);
            // Only position and rotation are restored; the local scale is left as it was, where
            // Unity also changes it to keep the world scale.
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
            }
            Host.ActiveChanged(gameObject, was);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Enumerates a copy of the child list, so reparenting inside the loop skips no child;
        /// Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.name == part)) == null)
                    return null;
            return t;
        }

        public Transform FindChild(string n) => Find(n);

        System.Numerics.Matrix4x4 local => System.Numerics.Matrix4x4.CreateScale(scale) *
            System.Numerics.Matrix4x4.CreateFromQuaternion(rot) * System.Numerics.Matrix4x4.CreateTranslation(pos);
        System.Numerics.Matrix4x4 world => up == null ? local : local * up.world;

        public Vector3 localPosition { get => pos; set => pos = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Quaternion localRotation { get => rot; set => rot = value; }
        public Vector3 localEulerAngles { get => rot.eulerAngles; set => rot = Quaternion.Euler(value); }
        public Vector3 lossyScale => up == null ? scale : Vector3.Scale(up.lossyScale, scale);

        public Vector3 position
        {
            get => world.Translation;
            set
            {
                System.Numerics.Matrix4x4.Invert(up?.world ?? System.Numerics.Matrix4x4.Identity, out var inv);
                pos = System.Numerics.Vector3.Transform(value, inv);
            }
        }

        public Quaternion rotation
        {
            get => up == null ? rot : up.rotation * rot;
            set => rot = up == null ? value : Quaternion.Inverse(up.rotation) * value;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
                rot = rot * Quaternion.Euler(eulers);
            else
                rotation = Quaternion.Euler(eulers) * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}

// A plain stand-in for the Unity engine, written from the calls of the game's scripts: the object
// model (objects, components, transforms, behaviours). Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        static bool Dead(Object o) => o is null || o.destroyed;

        public static void Destroy(Object o) {
            if (o is GameObject g) g.Kill();
            else if (o is not null) o.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Engine.Copy(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Copy(original, position);

        public static void DontDestroyOnLoad(Object o) => (o as GameObject ?? ((Component) o).gameObject).kept = true;

        public static T FindObjectOfType<T>() where T : Component => Engine.All<T>().FirstOrDefault();
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform { get; }
        internal List<Component> components = new List<Component>();
        internal bool prefab, kept;

        /// <summary>
        /// Host part: a prefab, or a child of one, is outside every scene: never updated, found or woken.
        /// </summary>
        public GameObject(string name, GameObject parent = null, bool prefab = false) {
            this.name = name;
            this.prefab = prefab || parent is not null && parent.prefab;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            transform.SetParent(parent?.transform);
            if (!this.prefab) Engine.objects.Add(this);
        }

        internal void Kill() {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(c => c.gameObject.Kill());
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault(c => !c.destroyed);

        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c is not null);

        public T AddComponent<T>() where T : Component, new() => (T) Engine.Add(this, new T());

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() where T : Component {
            for (var t = transform; t is not null; t = t.parent) {
                var c = t.gameObject.GetComponent<T>();
                if (c is not null) return c;
            }
            return null;
        }
    }

    /// <summary>Position is the parent's position plus localPosition.</summary>
    public class Transform : Component {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        /// <summary>The world position stays.</summary>
        public void SetParent(Transform p) {
            var at = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = at;
        }

        public void Translate(Vector3 v) => position += v;
    }

    public class MonoBehaviour : Component {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Console.WriteLine(message);
    }

    public class ScriptableObject : Object { }

    public class HideInInspector : Attribute { }
}

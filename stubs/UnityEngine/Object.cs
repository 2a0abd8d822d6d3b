// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour, Coroutine), which cannot be had here. Only what src/ and host/ call, with the
// lifecycle, Destroy and Instantiate rules the scripts rest on; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// destroyed: gone, and equal to null; dying: Destroy was called and the frame's end removes it.
        /// </summary>
        internal bool destroyed, dying;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Engine.Destroy(obj, t);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original as GameObject, parent) as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.Active())
            {
                if (c is T found) return found;
            }
            return null;
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        /// <summary>
        /// The components besides the transform, in the order they were added.
        /// </summary>
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Prefabs and objects still being built are not in the scene and never wake.
        /// </summary>
        internal bool inScene;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!inScene) return;
            if (!was && activeInHierarchy)
            {
                Engine.Wake(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Sleep(this);
            }
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (inScene) Engine.WakeOne(c);
            return c;
        }

        /// <summary>
        /// Calls the method on every component that has it; what it throws is printed.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                Engine.Call(c, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledNow, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Plain 2D: the world position adds the parent's lossy scale times the local position, without
    /// the parents' rotation; the world z angle sums the local ones.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentNow;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentNow; }
            set
            {
                if (parentNow is not null) parentNow.children.Remove(this);
                parentNow = value;
                if (value is not null) value.children.Add(this);
            }
        }

        public Vector3 lossyScale
        {
            get { return parentNow is null ? localScale : Vector3.Scale(parentNow.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentNow is null ? localPosition : parentNow.position + Vector3.Scale(parentNow.lossyScale, localPosition); }
            set
            {
                if (parentNow is null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parentNow.lossyScale, d = value - parentNow.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        /// <summary>
        /// z lies in [0, 360).
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                float z = localEulerAngles.z + (parentNow is null ? 0 : parentNow.eulerAngles.z);
                return new Vector3(0, 0, (z % 360 + 360) % 360);
            }
        }

        public Vector3 up
        {
            get
            {
                double a = eulerAngles.z * Math.PI / 180;
                return new Vector3((float)-Math.Sin(a), (float)Math.Cos(a), 0);
            }
        }

        /// <summary>
        /// Takes "a/b" paths among the children, inactive ones too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t is null) return null;
            }
            return t;
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        /// <summary>
        /// The coroutine that this one waits for; null waits one frame.
        /// </summary>
        internal Coroutine waitFor;
        internal int frame;
        internal bool done;
    }
}

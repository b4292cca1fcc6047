// Stand-in for the Unity engine, which is not rebuilt here: objects, components and the
// members of them that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the original's object with its children; references into that hierarchy are
        /// pointed at the copies. The copy is placed at the root and made active.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, copies);
            foreach (Object o in copies.Values)
                for (Type type = o.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(o) is Object value && copies.ContainsKey(value))
                            field.SetValue(o, copies[value]);
            copy.transform.parent = null;
            // Rotation is ignored here, while Unity applies it to the copy.
            copy.transform.position = position;
            // Unity keeps the original's active state, so an inactive original gives an inactive
            // copy there.
            copy.SetActive(true);
            return (T)copies[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.components.Clear();
            copies[source] = copy;
            foreach (Component component in source.components)
            {
                var clone = (Component)component.MemberwiseClone();
                copies[component] = clone;
                copy.components.Add(clone);
            }
            foreach (GameObject child in Engine.objects.ToArray())
                if (child.transform.parent == source.transform)
                    Copy(child, copies);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // A component argument throws a cast error here, while Unity removes just that
            // component.
            Engine.Destroy((GameObject)obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is never sent here; Unity calls it as the component is added to an active
            // object.
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world position that a parent's move does not carry along, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Transform parent;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

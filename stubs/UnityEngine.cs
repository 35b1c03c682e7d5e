// Stand-in for the Unity engine's UnityEngine module, which can't run here and is not rebuilt:
// only the members that the HUD calls, doing their plain work. StandInEngine.cs drives it.
using System;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null);
        }

        /// <summary>
        /// For a GameObject: runs OnDestroy of each of its MonoBehaviours and takes them out of the
        /// frame loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject == null) return;
            foreach (Component component in gameObject.Components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null) StandInEngine.Remove(behaviour);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly System.Collections.Generic.List<Component> Components = new System.Collections.Generic.List<Component>();

        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Runs Awake of a MonoBehaviour at once, as Unity does.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.name = name;
            component.gameObject = this;
            Components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null) StandInEngine.Add(behaviour);
            return component;
        }

        /// <summary>
        /// T may be an interface.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component component in Components)
            {
                if (component is T) return (T) (object) component;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Calls the instance method of that name, private too, and runs it to its first yield at
        /// once.
        /// </summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            StandInEngine.StartCoroutine(this, methodName, value);
        }

        public void StopCoroutine(string methodName)
        {
            StandInEngine.StopCoroutine(this, methodName);
        }
    }

    public class Transform : Component
    {
        public Vector3 localEulerAngles;
    }

    public class Sprite : Object
    {
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public static Vector3 operator *(Vector3 vector, float factor)
        {
            return new Vector3(vector.x * factor, vector.y * factor, vector.z * factor);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        /// <summary>
        /// t is clamped to 0..1.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0f, 1f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Abs(float value)
        {
            return Math.Abs(value);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }
}

// Not a Unity API: the stand-in for Unity's player loop, which the engine runs by itself and which
// is not rebuilt. The host calls Tick once a frame; it starts, updates and resumes the
// MonoBehaviours of the stand-in engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class StandInEngine
    {
        private class Coroutine
        {
            public MonoBehaviour Owner;
            public string Name;
            public IEnumerator Body;
            public double Wait;
        }

        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _notStarted = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static double _time;

        /// <summary>
        /// Advances Time, calls Start once on each new MonoBehaviour, then Update on each live one,
        /// then resumes the coroutines whose wait is over. As Unity does, an exception is printed
        /// and the loop goes on.
        /// </summary>
        public static void Tick(float seconds)
        {
            _time += seconds;
            Time.time = (float) _time;
            Time.deltaTime = seconds;
            foreach (MonoBehaviour behaviour in _notStarted.ToArray())
            {
                _notStarted.Remove(behaviour);
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour.enabled && _behaviours.Contains(behaviour)) Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                coroutine.Wait -= seconds;
                if (coroutine.Wait <= 0 && _coroutines.Contains(coroutine)) Resume(coroutine);
            }
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            _behaviours.Add(behaviour);
            _notStarted.Add(behaviour);
            Call(behaviour, "Awake");
        }

        internal static void Remove(MonoBehaviour behaviour)
        {
            Call(behaviour, "OnDestroy");
            _behaviours.Remove(behaviour);
            _notStarted.Remove(behaviour);
            _coroutines.RemoveAll(coroutine => coroutine.Owner == behaviour);
        }

        internal static void StartCoroutine(MonoBehaviour owner, string methodName, object value)
        {
            MethodInfo method = Find(owner, methodName, value == null ? 0 : 1);
            Coroutine coroutine = new Coroutine { Owner = owner, Name = methodName };
            coroutine.Body = (IEnumerator) method.Invoke(owner, value == null ? null : new[] { value });
            _coroutines.Add(coroutine);
            Resume(coroutine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            _coroutines.RemoveAll(coroutine => coroutine.Owner == owner && coroutine.Name == methodName);
        }

        /// <summary>
        /// A yielded WaitForSeconds waits that long, anything else one frame.
        /// </summary>
        private static void Resume(Coroutine coroutine)
        {
            try
            {
                if (coroutine.Body.MoveNext())
                {
                    WaitForSeconds wait = coroutine.Body.Current as WaitForSeconds;
                    coroutine.Wait = wait == null ? 0 : wait.Seconds;
                    return;
                }
            }
            catch (Exception exception)
            {
                Print(exception);
            }
            _coroutines.Remove(coroutine);
        }

        /// <summary>
        /// Calls the method of that name without parameters on the behaviour's runtime type,
        /// private too, as Unity finds it.
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = Find(behaviour, methodName, 0);
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException exception)
            {
                Print(exception.InnerException);
            }
        }

        private static MethodInfo Find(MonoBehaviour behaviour, string methodName, int parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags))
                {
                    if (method.Name == methodName && method.GetParameters().Length == parameters) return method;
                }
            }
            return null;
        }

        private static void Print(Exception exception)
        {
            Console.WriteLine("Exception: {0}: {1}", exception.GetType().Name, exception.Message);
        }
    }
}

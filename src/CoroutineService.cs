using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs routines for plain owners; each yielded float is the seconds to wait, 0 being the next
    /// frame. A MonoBehaviour, so that the frame loop calls its Update.
    /// </summary>
    public class CoroutineService : MonoBehaviour, ICoroutineService
    {
        private class Routine
        {
            public object Owner;
            public IEnumerator<float> Body;
            public double Wait;
        }

        private readonly List<Routine> _routines = new List<Routine>();

        /// <summary>
        /// Runs the routine to its first yield at once.
        /// </summary>
        public void StartCoroutine(object owner, IEnumerator<float> routine)
        {
            Routine entry = new Routine { Owner = owner, Body = routine };
            _routines.Add(entry);
            Resume(entry);
        }

        public void StopCoroutine(object owner, IEnumerator<float> routine)
        {
            _routines.RemoveAll(entry => entry.Owner == owner && entry.Body == routine);
        }

        public void StopAllCoroutines(object owner)
        {
            _routines.RemoveAll(entry => entry.Owner == owner);
        }

        private void Update()
        {
            foreach (Routine entry in _routines.ToArray())
            {
                entry.Wait -= Time.deltaTime;
                if (entry.Wait <= 0 && _routines.Contains(entry))
                {
                    Resume(entry);
                }
            }
        }

        private void Resume(Routine entry)
        {
            if (entry.Body.MoveNext())
            {
                entry.Wait = entry.Body.Current;
            }
            else
            {
                _routines.Remove(entry);
            }
        }
    }
}

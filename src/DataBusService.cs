/*
 * Keeps one latest value per DataBusKey, plus two subscriber lists per key. Write stores the value
 * and calls every write subscriber. It then calls the change subscribers only when the value
 * differs from the one stored before. TryRead returns the stored object, and a key never written
 * reads as absent.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The in-game data bus: holds the last value of each key and tells its subscribers of every
    /// write, and of every change.
    /// </summary>
    public class DataBusService : IDataBusService
    {
        private readonly Dictionary<DataBusKey, DataBusObject> _values = new Dictionary<DataBusKey, DataBusObject>();
        private readonly Dictionary<DataBusKey, List<Action<DataBusObject>>> _onChange = new Dictionary<DataBusKey, List<Action<DataBusObject>>>();
        private readonly Dictionary<DataBusKey, List<Action<DataBusObject>>> _onWrite = new Dictionary<DataBusKey, List<Action<DataBusObject>>>();

        /// <summary>
        /// The value is stored before any subscriber is called, so a subscriber reads it back.
        /// </summary>
        public void Write(DataBusKey id, object value)
        {
            DataBusObject last;
            // The first write to a key always counts as a change. Equals compares boxed values, so
            // writing float 50 twice is no change, but an int 1 after a float 1 is one because the
            // types differ.
            bool changed = !_values.TryGetValue(id, out last) || !Equals(last.Value, value);
            DataBusObject dataBusObject = new DataBusObject(id, value);
            _values[id] = dataBusObject;
            // Write subscribers run before change subscribers, so a panel that watches writes sees
            // a repeated value that change subscribers never hear about.
            Call(_onWrite, dataBusObject);
            if (changed)
            {
                Call(_onChange, dataBusObject);
            }
        }

        public bool TryRead(DataBusKey id, out DataBusObject dataBusObject)
        {
            return _values.TryGetValue(id, out dataBusObject);
        }

        public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> handler)
        {
            Subscribe(_onChange, id, handler);
        }

        public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> handler)
        {
            Unsubscribe(_onChange, id, handler);
        }

        public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> handler)
        {
            Subscribe(_onWrite, id, handler);
        }

        public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> handler)
        {
            Unsubscribe(_onWrite, id, handler);
        }

        private static void Subscribe(Dictionary<DataBusKey, List<Action<DataBusObject>>> handlers, DataBusKey id, Action<DataBusObject> handler)
        {
            List<Action<DataBusObject>> list;
            // A key's list is created on its first subscription, and a handler added twice is
            // called twice.
            if (!handlers.TryGetValue(id, out list))
            {
                list = new List<Action<DataBusObject>>();
                handlers[id] = list;
            }
            list.Add(handler);
        }

        private static void Unsubscribe(Dictionary<DataBusKey, List<Action<DataBusObject>>> handlers, DataBusKey id, Action<DataBusObject> handler)
        {
            List<Action<DataBusObject>> list;
            if (handlers.TryGetValue(id, out list))
            {
                // Removes only the first equal delegate; an unknown key or handler is ignored.
                list.Remove(handler);
            }
        }

        /// <summary>
        /// Calls a copy of the list, so a handler may unsubscribe while it is being called.
        /// </summary>
        private static void Call(Dictionary<DataBusKey, List<Action<DataBusObject>>> handlers, DataBusObject dataBusObject)
        {
            List<Action<DataBusObject>> list;
            // A key with no subscribers costs nothing.
            if (!handlers.TryGetValue(dataBusObject.Id, out list)) return;
            foreach (Action<DataBusObject> handler in list.ToArray())
            {
                handler(dataBusObject);
            }
        }
    }
}

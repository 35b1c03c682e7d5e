/*
 * Write stores a value under a DataBusKey and TryRead hands it back as a DataBusObject. Handlers
 * can subscribe to and unsubscribe from two separate notifications for a key, one named for
 * changed values and one for writes.
 */
using System;

namespace TellaDor.Services
{
    public interface IDataBusService
    {
        void Write(DataBusKey id, object value);
        bool TryRead(DataBusKey id, out DataBusObject dataBusObject);
        void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> handler);
        void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> handler);
        void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> handler);
        void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> handler);
    }
}

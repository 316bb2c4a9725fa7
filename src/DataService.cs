/*
 * Holds the record, map-layer and sync events, and the RaiseXxx methods fire them. Because the
 * constructor hands each event to the event channel, listeners subscribe there by event name
 * rather than to this instance.
 */
using System;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// The record events carry CRUDEventArgs(table, oid). The constructor publishes every event on
    /// the IEventChannel under its MobileEventType name, so the channel must be registered first.
    /// </summary>
    public class DataService : IDataService
    {
        public event EventHandler AfterInsert;
        public event EventHandler AfterUpdate;
        public event EventHandler AfterDelete;
        public event EventHandler UnloadMapLayers;
        public event EventHandler SyncComplete;

        public DataService()
        {
            IEventChannel channel = MobileApp.GetServiceMgr().GetService<IEventChannel>();
            channel.Publish(MobileEventType.AfterInsert, this, "AfterInsert");
            channel.Publish(MobileEventType.AfterUpdate, this, "AfterUpdate");
            channel.Publish(MobileEventType.AfterDelete, this, "AfterDelete");
            channel.Publish(MobileEventType.UnloadMapLayers, this, "UnloadMapLayers");
            channel.Publish(MobileEventType.SyncComplete, this, "SyncComplete");
        }

        /// <summary>
        /// Insert, update and delete pass the table name and oid in CRUDEventArgs, which listeners
        /// cast back to read them.
        /// </summary>
        public void RaiseAfterInsert(string tableName, int oid)
        {
            Raise(AfterInsert, new CRUDEventArgs(tableName, oid));
        }

        public void RaiseAfterUpdate(string tableName, int oid)
        {
            Raise(AfterUpdate, new CRUDEventArgs(tableName, oid));
        }

        public void RaiseAfterDelete(string tableName, int oid)
        {
            Raise(AfterDelete, new CRUDEventArgs(tableName, oid));
        }

        /// <summary>
        /// Map-layer and sync events carry EventArgs.Empty, with no table or oid.
        /// </summary>
        public void RaiseUnloadMapLayers()
        {
            Raise(UnloadMapLayers, EventArgs.Empty);
        }

        public void RaiseSyncComplete()
        {
            Raise(SyncComplete, EventArgs.Empty);
        }

        /// <summary>
        /// The handler is passed in as a value, so the null check and the call act on the same
        /// delegate. After the constructor, each event holds the channel's forwarding handler, so
        /// it is null only if that handler was removed.
        /// </summary>
        private void Raise(EventHandler handler, EventArgs args)
        {
            if (handler != null)
                handler(this, args);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Reflection;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Publish hooks the named event of the instance with a handler that passes sender and args on
    /// to every listener subscribed under the event name at the time it fires.
    /// </summary>
    public class EventChannel : IEventChannel
    {
        private readonly Dictionary<string, EventHandler> listeners = new Dictionary<string, EventHandler>();
        private readonly object sync = new object();

        public void Publish(string eventName, object serviceInstance, string serviceEventName)
        {
            EventInfo info = serviceInstance.GetType().GetEvent(serviceEventName);
            if (info == null)
                throw new MobileException(serviceInstance.GetType().Name + " has no event " + serviceEventName);

            EventHandler forward = delegate(object sender, EventArgs args) { Fire(eventName, sender, args); };
            // An event of another (object, XxxEventArgs) delegate type takes the same method.
            Delegate handler = (info.EventHandlerType == typeof(EventHandler)) ? forward
                : Delegate.CreateDelegate(info.EventHandlerType, forward.Target, forward.Method);
            info.AddEventHandler(serviceInstance, handler);
        }

        public void Subscribe(string eventName, EventHandler listener)
        {
            lock (sync)
            {
                EventHandler current;
                listeners.TryGetValue(eventName, out current);
                listeners[eventName] = (EventHandler)Delegate.Combine(current, listener);
            }
        }

        public void Unsubscribe(string eventName, EventHandler listener)
        {
            lock (sync)
            {
                EventHandler current;
                if (listeners.TryGetValue(eventName, out current))
                    listeners[eventName] = (EventHandler)Delegate.Remove(current, listener);
            }
        }

        private void Fire(string eventName, object sender, EventArgs args)
        {
            EventHandler current;
            lock (sync)
            {
                listeners.TryGetValue(eventName, out current);
            }
            if (current != null)
                current(sender, args);
        }
    }
}

/*
 * Links typed event handlers to EventManager, which works with numeric event ids. Each id is read
 * by reflection from the private static field m_id of EventBase<AnEvent>, after the event type's
 * static constructor has been made to run. A RigisterEventComponent wraps each handler in an
 * Action<object> and keeps the id and wrapper pairs it registered, so unregisterEvents can remove
 * those same entries. NotifyEventComponent.notify sends an event under its id and then releases
 * it.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    public class EventComponent
    {
        protected static void ensureEventIdInitialization<AnEvent>()
        {
            Type type = typeof(AnEvent);
            // RunClassConstructor runs AnEvent's static constructor if it has not run yet, so any
            // static setup of the event type is done before m_id is read.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }
    }

    public class RigisterEventComponent : EventComponent
    {
        List<KeyValuePair<ulong, Action<object>>> m_listeners = new List<KeyValuePair<ulong,Action<object>>>();

        public RigisterEventComponent() { }

        // priority smaller gets called earlier
        public void registerEvent<AnEvent>(Action<AnEvent> registerMethod, int priority = 0)
            where AnEvent : EventBase<AnEvent>, new()
        {
            // EventManager holds this wrapper, not registerMethod, and m_listeners keeps the same
            // wrapper object so unregistering can pass back that exact delegate. An object that is
            // not an AnEvent reaches the handler as null through the as cast.
            Action<object> castedRegisterMethod = (o) => { registerMethod(o as AnEvent); };

            ensureEventIdInitialization<AnEvent>();
            FieldInfo idField = typeof(EventBase<AnEvent>).GetField("m_id", BindingFlags.NonPublic | BindingFlags.Static);
            ulong eventId = Convert.ToUInt64(idField.GetValue(null));

            registerEvent(eventId, castedRegisterMethod, priority);
        }

        public void unregisterEvents()
        {
            // If EventManager.instance is null, no listener is unregistered, but the list is still
            // cleared below.
            for (int index = m_listeners.Count - 1; index >= 0; --index)
            {
                EventManager instance = EventManager.instance;
                if (null != instance)
                {
                    EventManager.instance.unregisterListener(m_listeners[index].Key, m_listeners[index].Value);
                }
            } 
            m_listeners.Clear();
        }

        void registerEvent(ulong eventId, Action<object> registerMethod, int priority = 0)
        {
            EventManager.instance.registerListener(eventId, registerMethod, priority);
            m_listeners.Add(new KeyValuePair<ulong, Action<object>>(eventId, registerMethod));
        }
    }

    class NotifyEventComponent : EventComponent
    {
        public NotifyEventComponent() { }

        public static void notify<AnEvent>(AnEvent anEvent) 
            where AnEvent : EventBase<AnEvent>, new()
        {
            ensureEventIdInitialization<AnEvent>();
            FieldInfo idField = typeof(EventBase<AnEvent>).GetField("m_id", BindingFlags.NonPublic | BindingFlags.Static);
            ulong eventId = Convert.ToUInt64(idField.GetValue(null));
            EventManager.instance.notify(eventId, anEvent);

            // release is called as soon as EventManager.notify returns.
            anEvent.release();
        }
    }
}

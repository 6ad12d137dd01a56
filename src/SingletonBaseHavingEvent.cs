/*
 * Singleton base that both handles and sends events. Start calls the subclass's registerEvents,
 * and OnDestroy runs SingletonBase's OnDestroy first and then unregisters every handler recorded
 * in this object's RigisterEventComponent. In this variant, registerEvent's priority defaults to
 * Constants.DEFAULT_EVENT_PRIORITY. notify forwards to NotifyEventComponent.
 */
using System;
using UnityEngine;

namespace TalsaTo
{
    public abstract class SingletonBaseHavingEvent<T> : SingletonBase<T> where T : SingletonBaseHavingEvent<T>
    {
        protected virtual void Start()
        {
            registerEvents();
        }

        protected override void OnDestroy()
        {
            // The base cleanup runs before the handlers are unregistered.
            base.OnDestroy();
            m_eventRigisterComponent.unregisterEvents();
        }

        protected void registerEvent<AnEvent>(System.Action<AnEvent> registerMethod, int priority = Constants.DEFAULT_EVENT_PRIORITY)
            where AnEvent : EventBase<AnEvent>, new()
        {
            m_eventRigisterComponent.registerEvent<AnEvent>(registerMethod, priority);
        }

        protected static void notify<AnEvent>(AnEvent anEvent)
            where AnEvent : EventBase<AnEvent>, new()
        {
            NotifyEventComponent.notify<AnEvent>(anEvent);
        }

        protected abstract void registerEvents();

        private RigisterEventComponent m_eventRigisterComponent = new RigisterEventComponent();
    }
}

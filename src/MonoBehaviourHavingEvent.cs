/*
 * Base MonoBehaviour for components that both handle and send events. Unity's Start calls the
 * subclass's registerEvents, which calls registerEvent to record each handler and its priority in
 * this object's RigisterEventComponent. OnDestroy unregisters all of them. notify forwards an
 * event to NotifyEventComponent. A subclass that overrides Start or OnDestroy must call the base
 * version, or it will skip registration or cleanup.
 */
using System;
using UnityEngine;

namespace TalsaTo
{
    public abstract class MonoBehaviourHavingEvent : MonoBehaviour
    {
        protected virtual void Start()
        {
            registerEvents();
        }

        protected virtual void OnDestroy()
        {
            // Cleanup is tied to destruction, so handlers stay registered while the component is
            // only disabled.
            m_eventRigisterComponent.unregisterEvents();
        }

        protected void registerEvent<AnEvent>(System.Action<AnEvent> registerMethod, int priority)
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

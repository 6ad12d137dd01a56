/*
 * Base MonoBehaviour for components that only handle events. Start calls the subclass's
 * registerEvents, which records handlers in this object's RigisterEventComponent, and OnDestroy
 * unregisters them. An override of either method must call the base version.
 */
using System;
using UnityEngine;

namespace TalsaTo
{
    public abstract class MonoBehaviourHavingRigisterEvent : MonoBehaviour
    {
        protected virtual void Start()
        {
            registerEvents();
        }

        protected virtual void OnDestroy()
        {
            m_eventRigisterComponent.unregisterEvents();
        }

        protected void registerEvent<AnEvent>(System.Action<AnEvent> registerMethod, int priority)
            where AnEvent : EventBase<AnEvent>, new()
        {
            m_eventRigisterComponent.registerEvent<AnEvent>(registerMethod, priority);
        }

        protected abstract void registerEvents();

        private RigisterEventComponent m_eventRigisterComponent = new RigisterEventComponent();
    }
}

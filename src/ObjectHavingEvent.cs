/*
 * Plain-object counterpart of MonoBehaviourHavingEvent: handlers are registered in the constructor
 * and unregistered in the finalizer, and notify forwards events to NotifyEventComponent. Field
 * initializers run before any constructor body, so the component exists when registerEvents runs.
 */
using System;

namespace TalsaTo
{
    public abstract class ObjectHavingEvent
    {
        protected ObjectHavingEvent()
        {
            // This virtual call runs before the derived constructor body, so the handlers it
            // registers must not depend on state that the body sets.
            registerEvents();
        }

        ~ObjectHavingEvent()
        {
            // Runs only when the garbage collector finalizes the object, at a time it chooses.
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

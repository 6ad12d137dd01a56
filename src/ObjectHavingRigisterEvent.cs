/*
 * Plain object that only handles events. Its constructor calls the subclass's registerEvents
 * before the derived constructor body runs. The finalizer unregisters the handlers when the
 * garbage collector finalizes the object.
 */
using System;

namespace TalsaTo
{
    public abstract class ObjectHavingRigisterEvent
    {
        protected ObjectHavingRigisterEvent()
        {
            registerEvents();
        }

        ~ObjectHavingRigisterEvent()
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

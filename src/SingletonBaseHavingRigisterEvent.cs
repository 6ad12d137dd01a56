/*
 * Singleton base that only handles events. Start calls the subclass's registerEvents. OnDestroy
 * runs SingletonBase's cleanup and then unregisters the handlers. Here registerEvent has no
 * default priority, so every call must pass one.
 */
using System;
using UnityEngine;

namespace TalsaTo
{
    public abstract class SingletonBaseHavingRigisterEvent<T> : SingletonBase<T> where T : SingletonBaseHavingRigisterEvent<T>
    {
        protected virtual void Start()
        {
            registerEvents();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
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

/*
 * Singleton base that only sends events; notify forwards each event to NotifyEventComponent.
 */
using UnityEngine;

namespace TalsaTo
{
    public class SingletonBaseHavingNotifyEvent<T> : SingletonBase<T> where T : SingletonBaseHavingNotifyEvent<T>
    {
        protected static void notify<AnEvent>(AnEvent anEvent)
            where AnEvent : EventBase<AnEvent>, new()
        {
            NotifyEventComponent.notify<AnEvent>(anEvent);
        }
    }
}

/*
 * Plain-object base that only sends events, through NotifyEventComponent.notify.
 */
using UnityEngine;

namespace TalsaTo
{
    public class ObjectHavingNotifyEvent
    {
        protected static void notify<AnEvent>(AnEvent anEvent)
            where AnEvent : EventBase<AnEvent>, new()
        {
            NotifyEventComponent.notify<AnEvent>(anEvent);
        }
    }
}

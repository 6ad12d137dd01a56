/*
 * MonoBehaviour base that only sends events through NotifyEventComponent.notify and registers no
 * handlers.
 */
using UnityEngine;

namespace TalsaTo
{
    public class MonoBehaviourHavingNotifyEvent : MonoBehaviour
    {
        protected static void notify<AnEvent>(AnEvent anEvent)
            where AnEvent : EventBase<AnEvent>, new()
        {
            NotifyEventComponent.notify<AnEvent>(anEvent);
        }
    }
}

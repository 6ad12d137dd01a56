/*
 * Base for events with no payload: acquire just returns a pooled instance whose data has been
 * cleared.
 */
using UnityEngine;

namespace TalsaTo {
    public abstract class EventWithouParameters<DerivedClass> : EventBase<DerivedClass> where DerivedClass : EventWithouParameters<DerivedClass>, new() {
        protected EventWithouParameters() : base() {
        }

        static public DerivedClass acquire() {
            return EventBase<DerivedClass>.acquireEvent();
        }
    }
}

/*
 * Narrows the one-object event to a string payload, which subclasses read as oneString; it is null
 * if none was stored.
 */
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneString<EventDerived> : EventOneObject<EventDerived, string> where EventDerived : EventOneString<EventDerived>, new() {
        protected EventOneString() : base() {
        }

        protected string oneString {
            get {
                return oneObject;
            }
        }
    }
}

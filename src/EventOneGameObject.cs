/*
 * Narrows the one-object event to a GameObject payload, exposed as protected gameObject for
 * subclasses that give it a public name.
 */
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneGameObject<EventDerived> : EventOneObject<EventDerived, GameObject> where EventDerived : EventOneGameObject<EventDerived>, new() {
        protected EventOneGameObject() : base() {
        }

        protected GameObject gameObject {
            get {
                return oneObject;
            }
        }
    }
}

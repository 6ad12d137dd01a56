/*
 * Renames the inherited GameObject payload to cardGameObject and makes it public; acquire comes
 * from EventOneObject with a GameObject argument.
 */
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneCardGameObject<EventDerived> : EventOneGameObject<EventDerived> where EventDerived : EventOneCardGameObject<EventDerived>, new() {
        protected EventOneCardGameObject() : base() {
        }

        public GameObject cardGameObject {
            get {
                return gameObject;
            }
        }
    }
}

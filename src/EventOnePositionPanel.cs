/*
 * Renames the inherited GameObject payload to a public positionPanel; acquire comes from
 * EventOneObject with a GameObject argument.
 */
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOnePositionPanel<EventDerived> : EventOneGameObject<EventDerived> where EventDerived : EventOnePositionPanel<EventDerived>, new() {
        protected EventOnePositionPanel() : base() {
        }

        public GameObject positionPanel {
            get {
                return gameObject;
            }
        }
    }
}

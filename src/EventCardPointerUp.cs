/*
 * Pooled event naming the card GameObject where a pointer was released.
 */
using UnityEngine;

namespace TalsaTo {
    public class EventCardPointerUp : EventOneCardGameObject<EventCardPointerUp> {
        public EventCardPointerUp() : base() {
        }
    }
}

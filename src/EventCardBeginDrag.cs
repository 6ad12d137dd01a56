/*
 * Pooled event naming the card GameObject where a drag began.
 */
using UnityEngine;

namespace TalsaTo {
    public class EventCardBeginDrag : EventOneCardGameObject<EventCardBeginDrag> {
        public EventCardBeginDrag() : base() {
        }
    }
}

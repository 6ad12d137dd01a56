/*
 * Pooled event carrying the CardView that got a pointer press.
 */
namespace TalsaTo {
    public class EventCardPointerDown : EventOneCardView<EventCardPointerDown> {
        public EventCardPointerDown() : base() {
        }
    }
}

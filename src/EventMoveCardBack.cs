/*
 * Pooled event carrying the CardView to be moved back.
 */
namespace TalsaTo {
    public class EventMoveCardBack : EventOneCardView<EventMoveCardBack> {
        public EventMoveCardBack() : base() {
        }
    }
}

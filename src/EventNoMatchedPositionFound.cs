/*
 * Pooled event carrying the CardView for which no matching position was found.
 */
namespace TalsaTo {
    public class EventNoMatchedPositionFound : EventOneCardView<EventNoMatchedPositionFound> {
        public EventNoMatchedPositionFound() : base() {
        }
    }
}

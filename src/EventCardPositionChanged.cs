/*
 * Pooled event carrying the CardView of a card whose position changed.
 */
namespace TalsaTo {
    public class EventCardPositionChanged : EventOneCardView<EventCardPositionChanged> {
        public EventCardPositionChanged() : base() {
        }
    }
}

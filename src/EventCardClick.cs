/*
 * Pooled event carrying the CardView of a clicked card.
 */
namespace TalsaTo {
    public class EventCardClick : EventOneCardView<EventCardClick> {
        public EventCardClick() : base() {
        }
    }
}

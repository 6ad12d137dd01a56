/*
 * Pooled event carrying the CardView of a card whose drag ended.
 */
namespace TalsaTo {
    public class EventCardEndDrag : EventOneCardView<EventCardEndDrag> {
        public EventCardEndDrag() {
        }
    }
}

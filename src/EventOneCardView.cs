/*
 * Base for events with one CardView payload, stored under the one-object key and exposed publicly
 * as cardView.
 */
namespace TalsaTo {
    public abstract class EventOneCardView<EventDerived> : EventOneObject<EventDerived, CardView> where EventDerived : EventOneCardView<EventDerived>, new() {
        protected EventOneCardView() : base() {
        }

        public CardView cardView {
            get {
                return oneObject;
            }
        }
    }
}

/*
 * Pooled event carrying the CardModel of a card moving from stock to talon.
 */
namespace TalsaTo {
    public class EventMoveCardFromStockToTalon : EventOneObject<EventMoveCardFromStockToTalon, CardModel> {
        public EventMoveCardFromStockToTalon() : base() {
        }

        public CardModel cardModel {
            get {
                return oneObject;
            }
        }
    }
}

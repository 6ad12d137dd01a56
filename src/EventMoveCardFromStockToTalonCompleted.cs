/*
 * Pooled event reporting which step of a stock-to-talon move finished. The Step value is boxed in
 * an EventData and read back through step.
 */
namespace TalsaTo {
    public class EventMoveCardFromStockToTalonCompleted : EventOneEnum<EventMoveCardFromStockToTalonCompleted, EventMoveCardFromStockToTalonCompleted.Step> {
        public enum Step {
            moveTalonCardCompleted,
            moveStockCardCompleted,
        }

        public EventMoveCardFromStockToTalonCompleted() : base() {
        }

        public Step step {
            get {
                return oneEnum;
            }
        }
    }
}

/*
 * Pooled event reporting which step of a tableau card move finished. The Step value is boxed in an
 * EventData and read back through step.
 */
namespace TalsaTo {
    public class EventMoveTableauCardToCompleted : EventOneEnum<EventMoveTableauCardToCompleted, EventMoveTableauCardToCompleted.Step> {
        public enum Step {
            flipOverTableauCardCompleted,
            moveTableauCardCompleted,
        }

        public EventMoveTableauCardToCompleted() : base() {
        }

        public Step step {
            get {
                return oneEnum;
            }
        }
    }
}

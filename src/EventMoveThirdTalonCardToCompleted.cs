/*
 * Pooled event reporting which step of a third-talon-card move finished. The Step value is boxed
 * in an EventData and read back through step.
 */
namespace TalsaTo {
    public class EventMoveThirdTalonCardToCompleted : EventOneEnum<EventMoveThirdTalonCardToCompleted, EventMoveThirdTalonCardToCompleted.Step> {
        public enum Step {
            moveThirdTalonCardCompleted,
            moveRestOfTalonCompleted,
        }

        public EventMoveThirdTalonCardToCompleted() : base() {
        }

        public Step step {
            get {
                return oneEnum;
            }
        }
    }
}

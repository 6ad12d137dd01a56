/*
 * Pooled event carrying one integer, read back as the score change.
 */
namespace TalsaTo {
    public class EventAddScore : EventOneInt<EventAddScore> {
        public EventAddScore() : base() {
        }

        public int scoreDelta {
            get {
                return oneInt;
            }
        }
    }
}

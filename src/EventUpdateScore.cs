/*
 * Pooled event carrying one integer, read back as the score.
 */
namespace TalsaTo {
    public class EventUpdateScore : EventOneInt<EventUpdateScore> {
        public EventUpdateScore() : base() {
        }

        public int score {
            get {
                return oneInt;
            }
        }
    }
}

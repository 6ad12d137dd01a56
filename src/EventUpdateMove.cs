/*
 * Pooled event carrying one integer, read back as the move count.
 */
namespace TalsaTo {
    public class EventUpdateMove : EventOneInt<EventUpdateMove> {
        public EventUpdateMove() : base() {
        }

        public int move {
            get {
                return oneInt;
            }
        }
    }
}

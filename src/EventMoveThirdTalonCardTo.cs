/*
 * Pooled event carrying one PositionInfo.Position, read back through position.
 */
namespace TalsaTo {
    public class EventMoveThirdTalonCardTo : EventOnePosition<EventMoveThirdTalonCardTo> {
        public EventMoveThirdTalonCardTo() : base() {
        }
    }
}

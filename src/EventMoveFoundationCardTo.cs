/*
 * Pooled event carrying two PositionInfo.Position values. The first argument to acquire comes back
 * as foundation, and the second comes back as position.
 */
namespace TalsaTo {
    public class EventMoveFoundationCardTo : EventTwoEnums<EventMoveFoundationCardTo, PositionInfo.Position, PositionInfo.Position> {
        public EventMoveFoundationCardTo() : base() {
        }

        public PositionInfo.Position foundation {
            get {
                return firstEnum;
            }
        }

        public PositionInfo.Position position {
            get {
                return secondEnum;
            }
        }
    }
}

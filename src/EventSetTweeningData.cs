/*
 * Pooled event carrying an optional target position and an isUndoing flag. target is null when
 * acquire was given null.
 */
namespace TalsaTo {
    public class EventSetTweeningData : EventOneNullableAndOneBool<EventSetTweeningData, PositionInfo.Position> {
        public EventSetTweeningData() : base() {
        }

        public PositionInfo.Position? target {
            get {
                return oneNullable;
            }
        }

        public bool isUndoing {
            get {
                return oneBool;
            }
        }
    }
}

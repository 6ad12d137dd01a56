/*
 * Pooled event carrying one float, read back as the battery level.
 */
namespace TalsaTo {
    public class EventUpdateBatteryLevel : EventOneFloat<EventUpdateBatteryLevel> {
        public EventUpdateBatteryLevel() : base() {
        }

        public float batteryLevel {
            get {
                return oneFloat;
            }
        }
    }
}

/*
 * Pooled event carrying one string, read back as systemTime, or null when none was stored.
 */
using UnityEngine;

namespace TalsaTo {
    public class EventUpdateSystemTime : EventOneString<EventUpdateSystemTime> {
        public EventUpdateSystemTime() : base() {
        }

        public string systemTime {
            get {
                return oneString;
            }
        }
    }
}

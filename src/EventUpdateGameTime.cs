/*
 * Pooled event carrying one string, read back as gameTime, or null when absent.
 */
using UnityEngine;

namespace TalsaTo {
    public class EventUpdateGameTime : EventOneString<EventUpdateGameTime> {
        public EventUpdateGameTime() : base() {
        }

        public string gameTime {
            get {
                return oneString;
            }
        }
    }
}

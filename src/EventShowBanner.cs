/*
 * Pooled event carrying an Action delegate, read as show, and a float, read as height. The
 * delegate is only stored here, not invoked.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public class EventShowBanner : EventOneObjectAndOneFloat<EventShowBanner, Action> {
        public EventShowBanner() : base() {
        }

        public Action show {
            get {
                return oneObject;
            }
        }

        public float height {
            get {
                return oneFloat;
            }
        }
    }
}

/*
 * Pooled event pairing a CardView with a dictionary from positions to floats. Both are stored by
 * reference, so the dictionary is the same instance the caller passed to acquire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public class EventPopulateOverlappingPosition : EventTwoObjects<EventPopulateOverlappingPosition, CardView, Dictionary<PositionInfo.Position, Single>> {
        public EventPopulateOverlappingPosition() : base() {
        }

        public CardView cardView {
            get {
                return firstObject;
            }
        }

        public Dictionary<PositionInfo.Position, Single> overlappingPosition {
            get {
                return secondObject;
            }
        }
    }
}

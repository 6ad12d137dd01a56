/*
 * Parameterless pooled event for moving cards from talon to stock.
 */
using UnityEngine;

namespace TalsaTo {
    public class EventMoveCardFromTalonToStock : EventWithouParameters<EventMoveCardFromTalonToStock> {
        public EventMoveCardFromTalonToStock() : base() {
        }
    }
}

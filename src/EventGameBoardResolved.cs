/*
 * Parameterless pooled event signalling that the game board has been resolved.
 */
namespace TalsaTo {
    public class EventGameBoardResolved : EventWithouParameters<EventGameBoardResolved> {
        public EventGameBoardResolved() : base() {
        }
    }
}

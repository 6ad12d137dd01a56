/*
 * Pooled event carrying one bool, read back as available for undo operations.
 */
namespace TalsaTo {
    public class EventUndoOperationsAvailable : EventOneBool<EventUndoOperationsAvailable> {
        public EventUndoOperationsAvailable() : base() {
        }

        public bool available {
            get {
                return oneBool;
            }
        }
    }
}

/*
 * Pooled event carrying one CardOperationModel, read back through cardOperation.
 */
namespace TalsaTo {
    public class EventPlayHintOfOneOperation : EventOneObject<EventPlayHintOfOneOperation, CardOperationModel> {
        public EventPlayHintOfOneOperation() : base() {
        }

        public CardOperationModel cardOperation {
            get {
                return oneObject;
            }
        }
    }
}

/*
 * Pooled event carrying one CardOperationModel, read back through cardOperation, or null when
 * absent.
 */
namespace TalsaTo {
    public class EventPlayCollectionOfOneOperation : EventOneObject<EventPlayCollectionOfOneOperation, CardOperationModel> {
        public EventPlayCollectionOfOneOperation() : base() {
        }

        public CardOperationModel cardOperation {
            get {
                return oneObject;
            }
        }
    }
}

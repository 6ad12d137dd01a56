/*
 * Undoes a foundation move. It first sends tweening data for m_to with the flag set to true, then
 * asks the board model to reverse the move.
 */
namespace TalsaTo {
    public class FoundationUndoHandler : UndoHandler {
        public FoundationUndoHandler() {
        }

        public override void handle() {
            notify(EventOneNullableAndOneBool<EventSetTweeningData, PositionInfo.Position>.acquire(m_to, true));

            SingletonBase<GameBoardManager>.instance.model.undoFoundationCardFrom(m_from, m_to, m_cardModel, m_flipOver);
        }
    }
}

/*
 * Handles input that has no card view. resolve skips matching and allows the move only when the
 * stock is empty and the talon holds cards, with the stock as the target; otherwise handle stops
 * without sending any event.
 */
namespace TalsaTo {
    public class StockPanelInputHandler : InputHandler {
        public StockPanelInputHandler() {
            m_clickHelper = new ClickHelper();
            m_dragHelper = new DragHelper();
        }

        protected override void resolve() {
            m_resolved = SingletonBase<GameBoardManager>.instance.model.talon.Count > 0 && SingletonBase<GameBoardManager>.instance.model.stock.Count == 0;
            if (!m_resolved) {
                return;
            }

            m_targetPosition = PositionInfo.Position.stock;
        }

        protected override void updateData() {
            // talon -> stock
            SingletonBase<GameBoardManager>.instance.model.moveCardFromTalonToStock();
        }
    }
}

namespace TalsaTo {
    // stock -> third talon
    public class StockCardInputHandler : InputHandler {
        public StockCardInputHandler() {
            m_clickHelper = new ClickHelper();
            m_dragHelper = new DragHelper();
        }

        /// <summary>
        /// Always targets the third talon and never sets m_resolved, so it stays true from initialize.
        /// </summary>
        protected override void resolve() {
            m_targetPosition = PositionInfo.Position.thirdTalon;
        }

        protected override void updateData() {
            CardModel cardModel = m_cardView.model;
            SingletonBase<GameBoardManager>.instance.model.moveCardFromStockToTalon(cardModel);
        }
    }
}

/*
 * Handles talon card input with the default click and drag helpers. canResolve stops any card
 * outside the third talon slot before matching, so only that card can move.
 */
namespace TalsaTo {
    public class TalonCardInputHandler : InputHandler {
        public TalonCardInputHandler() {
            m_clickHelper = new ClickHelper();
            m_dragHelper = new DragHelper();
        }

        protected override bool canResolve(PositionInfo.Position position) {
            return position == PositionInfo.Position.thirdTalon;
        }

        protected override void updateData() {
            // talon -> foundation
            // talon -> tableau
            SingletonBase<GameBoardManager>.instance.model.moveThirdTalonCardTo(m_targetPosition.Value);
        }
    }
}

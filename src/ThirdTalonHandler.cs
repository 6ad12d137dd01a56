/*
 * Concrete TalonHandler; the base class derives the talon slot from its position.
 */
namespace TalsaTo {
    public class ThirdTalonHandler : TalonHandler {
        public ThirdTalonHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

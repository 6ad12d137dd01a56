/*
 * Concrete TalonHandler; the base class derives the talon slot from its position.
 */
namespace TalsaTo {
    public class FirstTalonHandler : TalonHandler {
        public FirstTalonHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

/*
 * Concrete TalonHandler; the base class derives the talon slot from its position.
 */
namespace TalsaTo {
    public class SecondTalonHandler : TalonHandler {
        public SecondTalonHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

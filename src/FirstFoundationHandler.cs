/*
 * Concrete FoundationsHandler; the base class turns the position into a foundation index.
 */
namespace TalsaTo {
    public class FirstFoundationHandler : FoundationsHandler {
        public FirstFoundationHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

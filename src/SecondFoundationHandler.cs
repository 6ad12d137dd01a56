/*
 * Concrete FoundationsHandler; the base class turns the position into a foundation index.
 */
namespace TalsaTo {
    public class SecondFoundationHandler : FoundationsHandler {
        public SecondFoundationHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

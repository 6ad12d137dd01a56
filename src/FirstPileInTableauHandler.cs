/*
 * Concrete TableauHandler for one pile; the base class does all pile lookup.
 */
namespace TalsaTo {
    public class FirstPileInTableauHandler : TableauHandler {
        public FirstPileInTableauHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

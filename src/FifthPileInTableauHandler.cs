/*
 * Concrete TableauHandler for one pile; the base class does all pile lookup.
 */
namespace TalsaTo {
    public class FifthPileInTableauHandler : TableauHandler {
        public FifthPileInTableauHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

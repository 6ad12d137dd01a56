/*
 * Concrete TableauHandler for one pile; the base class does all pile lookup.
 */
namespace TalsaTo {
    public class FourthPileInTableauHandler : TableauHandler {
        public FourthPileInTableauHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

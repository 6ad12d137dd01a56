/*
 * Concrete TableauHandler for one pile; the base class does all pile lookup.
 */
namespace TalsaTo {
    public class SecondPileInTableauHandler : TableauHandler {
        public SecondPileInTableauHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

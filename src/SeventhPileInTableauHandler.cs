/*
 * Concrete TableauHandler for one pile; the base class does all pile lookup.
 */
namespace TalsaTo {
    public class SeventhPileInTableauHandler : TableauHandler {
        public SeventhPileInTableauHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }
    }
}

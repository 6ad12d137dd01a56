/*
 * Declares the tableau view helper for the fourth pile; all of its behavior comes from
 * TableauViewHelper.
 */
namespace TalsaTo
{
    public class FourthPileInTableauViewHelper : TableauViewHelper
    {
        public FourthPileInTableauViewHelper(PositionInfo.Position position, GameBoardView gameBoardView)
            : base(position, gameBoardView)
        {
        }
    }
}

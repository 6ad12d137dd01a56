/*
 * Declares the tableau view helper for the fifth pile; all of its behavior comes from
 * TableauViewHelper.
 */
namespace TalsaTo
{
    public class FifthPileInTableauViewHelper : TableauViewHelper
    {
        public FifthPileInTableauViewHelper(PositionInfo.Position position, GameBoardView gameBoardView)
            : base(position, gameBoardView)
        {
        }
    }
}

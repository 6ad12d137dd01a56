/*
 * Declares the tableau view helper for the first pile; all of its behavior comes from
 * TableauViewHelper.
 */
namespace TalsaTo
{
    public class FirstPileInTableauViewHelper : TableauViewHelper
    {
        public FirstPileInTableauViewHelper(PositionInfo.Position position, GameBoardView gameBoardView)
            : base(position, gameBoardView)
        {
        }
    }
}
